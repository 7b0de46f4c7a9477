/*
 * Drives a login form and is the only gate between form input and the core auth service. The login
 * command is enabled only while the email is not blank. Running it converts the secure password to
 * a plain string, rejects a blank one, and then awaits the auth service with email and password. A
 * failure shows the service's error or a fallback text in ErrorMessage. Success sets
 * LoginErfolgreich and calls CloseAction with true.
 */
using Dorrira.Core;
using Dorrira.Core.Base;
using Dorrira.Core.Commands;
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading.Tasks;
using System.Windows.Input;

public class LoginViewModel : ViewModelBase
{
    private readonly CoreServices _core;
    public Action<bool>? CloseAction { get; set; }

    private string _email = "";
    private SecureString _securePassword = new SecureString();
    private string _errorMessage = "";

    public LoginViewModel(CoreServices core)
    {
        _core = core;
        // The predicate checks only Email, so a blank password is caught inside LoginAsync rather
        // than by disabling the command.
        LoginCommand = new RelayCommand(async _ => await LoginAsync(), d => !string.IsNullOrWhiteSpace(Email));
    }

    public string Email
    {
        get => _email;
        set
        {
            // After each change the command raises CanExecuteChanged, so bound controls re-query
            // the email check.
            _email = value;
            OnPropertyChanged();
            ((RelayCommand)LoginCommand).RaiseCanExecuteChanged();
        }
    }

    public SecureString SecurePassword
    {
        get => _securePassword;
        set
        {
            _securePassword = value;
            OnPropertyChanged();
            ((RelayCommand)LoginCommand).RaiseCanExecuteChanged();
        }
    }

    public string ErrorMessage
    {
        get => _errorMessage;
        set { _errorMessage = value; OnPropertyChanged(); }
    }

    /// <summary>
    /// Copies the secure string into an unmanaged BSTR and reads it back as a managed string. The
    /// finally block zero-fills and frees the BSTR even if reading throws. A null argument yields
    /// an empty string.
    /// </summary>
    private string SecureStringToString(SecureString secureString)
    {
        if (secureString == null) return string.Empty;
        IntPtr valuePtr = IntPtr.Zero;
        try
        {
            valuePtr = Marshal.SecureStringToBSTR(secureString);
            return Marshal.PtrToStringBSTR(valuePtr) ?? string.Empty;
        }
        finally
        {
            if (valuePtr != IntPtr.Zero)
                Marshal.ZeroFreeBSTR(valuePtr);
        }
    }

    public ICommand LoginCommand { get; }
    public bool LoginErfolgreich { get; private set; }

    public async Task LoginAsync()
    {
        // Clearing first keeps an earlier error from lingering during a new attempt.
        ErrorMessage = "";
        var password = SecureStringToString(SecurePassword);

        if (string.IsNullOrWhiteSpace(password))
        {
            ErrorMessage = "Bitte Passwort eingeben.";
            return;
        }

        var result = await _core.AuthService.LoginAsync(Email, password);
        if (!result.IsSuccess)
        {
            // A failed result may carry a null Error, hence the fallback text.
            ErrorMessage = result.Error ?? "Unbekannter Fehler";
            return;
        }

        LoginErfolgreich = true;
        // CloseAction is optional; when it is unset, success is visible only through
        // LoginErfolgreich.
        CloseAction?.Invoke(true);
    }
}
