/*
 * Hosts the current module view together with a shared overlay and snackbar, and connects module
 * views to the overlays they request. When the DataContext becomes a ShellViewModel, the view
 * stores its user service, logger and CoreServices. It then calls HookOverlayEvents for the
 * current view and again on every CurrentView change. HookOverlayEvents recognises the books,
 * users and settings views by type and subscribes to their events or sets their view models'
 * overlay and reload actions.
 */
using System.Windows;
using System.Windows.Controls;
using Dorrira.Core;
using Dorrira.Core.Base;
using Dorrira.Core.Interfaces;
using Dorrira.Core.Logging;
using Dorrira.Modules.Books.Interfaces;
using Dorrira.Modules.Books.Models;
using Dorrira.Modules.Books.Views;
using Dorrira.UI.ViewModels;
using Dorrira.Users.Interfaces;
using Dorrira.UI.Modules.Settings;

namespace Dorrira.UI.Views;

public partial class ShellView : UserControl
{
    public CoreServices Core => _core;

    /// <summary>
    /// Taken from the current books view model; OnOverlayRequestedFromUi returns early while it is
    /// null.
    /// </summary>
    private IBookService? _bookService;
    private BookManagerViewModel? _booksVm;
    private UsersViewModel? _usersVm;
    private IUserService? _userService;
    private ILoggingService? _logger;
    private CoreServices? _core;

    public ShellView()
    {
        InitializeComponent();

        DataContextChanged += (d, _) =>
        {
            if (DataContext is ShellViewModel vm)
            {
                _userService = vm.UserService;
                _logger = vm.Logger;
                _core = vm.Core;

                // This handler catches later CurrentView changes; the direct call below covers the
                // view already present.
                vm.PropertyChanged += (_, e) =>
                {
                    if (e.PropertyName == nameof(vm.CurrentView))
                        HookOverlayEvents(vm.CurrentView);
                };

                HookOverlayEvents(vm.CurrentView);
            }
        };
    }

    private void HookOverlayEvents(UserControl view)
    {
        // -------------------------
        // BOOKS MODULE
        // -------------------------
        if (view is Dorrira.Modules.Books.Views.BookManagerView booksView)
        {
            // Removing before adding keeps a single subscription when the same view is hooked
            // again, so one request opens one overlay.
            booksView.OverlayRequestedFromUi -= OnOverlayRequestedFromUi;
            booksView.OverlayRequestedFromUi += OnOverlayRequestedFromUi;

            if (booksView.DataContext is BookManagerViewModel booksVm)
            {
                _booksVm = booksVm;
                _bookService = booksVm.Service;
                // The reload is started but not awaited, so HookOverlayEvents returns before the
                // book list has loaded.
                _booksVm.ReloadAsync();
            }
        }

        // -------------------------
        // USERS MODULE
        // -------------------------
        if (view is UsersView usersView)
        {
            usersView.CreateUserRequested -= OnCreateUserRequested;
            usersView.CreateUserRequested += OnCreateUserRequested;
            if (usersView.DataContext is UsersViewModel usersViewModel)
            {
                _usersVm = usersViewModel;

                // -----------------------------
                // ReloadAction setzen
                // -----------------------------
                usersViewModel.ReloadAction = async () => await _usersVm.ReloadAsync();
                // Puts the view into OverlayContent, then makes the overlay visible and
                // hit-testable so it receives input.
                usersViewModel.ShowOverlayAction = overlayView =>
                {
                    OverlayContent.Content = overlayView;
                    OverlayControl.Visibility = Visibility.Visible;
                    OverlayControl.IsHitTestVisible = true;
                };

                // The passed view is ignored; whatever overlay is showing is hidden and its
                // content cleared, as in HideOverlay.
                usersViewModel.HideOverlayAction = _ =>
                {
                    OverlayControl.Visibility = Visibility.Collapsed;
                    OverlayControl.IsHitTestVisible = false;
                    OverlayContent.Content = null;
                };
            }
        }

        // -------------------------
        // SETTINGS MODULE
        // -------------------------
        if (view is Modules.Settings.SettingsView settingsView)
        {
            if (settingsView.DataContext is SettingsViewModel settingsVm)
            {
                // ShellView übernimmt die Overlay-Logik
                settingsVm.ShowOverlayAction = overlayView =>
                {
                    OverlayContent.Content = overlayView;
                    OverlayControl.Visibility = Visibility.Visible;
                    OverlayControl.IsHitTestVisible = true;
                };

                settingsVm.HideOverlayAction = _ =>
                {
                    OverlayControl.Visibility = Visibility.Collapsed;
                    OverlayControl.IsHitTestVisible = false;
                    OverlayContent.Content = null;
                };
            }
        }
    }

    // -------------------------
    // EVENT HANDLER
    // -------------------------
    private void OnOverlayRequestedFromUi(BookModel book, bool isNew, bool isBorrow)
    {
        // If any of the three services is missing, the request is dropped without feedback.
        if (_bookService == null || _logger == null || _core == null) return;

        // Borrow requests get the borrow overlay; otherwise the book overlay opens, in create mode
        // when isNew is true and in edit mode for an existing book.
        if (isBorrow)
        {
            var vm = new BookBorrowOverlayViewModel(book, _bookService, _logger, _core)
            {
                CloseAction = HideOverlay
            };

            if (_booksVm != null)
                vm.ReloadAction = async () => await _booksVm.ReloadAsync();

            OverlayContent.Content = new BookBorrowOverlayView(vm);
        }
        else
        {
            var vm = new BookOverlayViewModel(book, isNew, _bookService, _logger)
            {
                CloseAction = HideOverlay,
                SnackbarAction = ShowSnackbar
            };

            if (_booksVm != null)
                vm.ReloadAction = async () => await _booksVm.ReloadAsync();

            // isBorrow is always false in this branch, so any book that is not new opens in edit
            // mode.
            if (!isNew && !isBorrow)
                vm.EnterEditMode();

            OverlayContent.Content = new BookOverlayView(vm);
        }

        OverlayControl.Visibility = Visibility.Visible;
        OverlayControl.IsHitTestVisible = true;
    }

    private void OnCreateUserRequested()
    {
        if (_userService == null || _logger == null || _core == null) return;

        var vm = new CreateUserOverlayViewModel(_userService, _logger, _core)
        {
            CloseAction = HideOverlay
        };

        if (_usersVm != null)
            vm.ReloadAction = async () => await _usersVm.ReloadAsync();

        OverlayContent.Content = new CreateUserOverlayView(vm);

        OverlayControl.Visibility = Visibility.Visible;
        OverlayControl.IsHitTestVisible = true;
    }

    /// <summary>
    /// Closes whatever overlay is showing; the book and create-user overlays call it through
    /// CloseAction.
    /// </summary>
    public void HideOverlay()
    {
        OverlayControl.Visibility = Visibility.Collapsed;
        OverlayControl.IsHitTestVisible = false;
        OverlayContent.Content = null;
    }

    public void ShowSnackbar(string message)
    {
        GlobalSnackbarText.Text = message;
        GlobalSnackbar.Visibility = Visibility.Visible;
        GlobalSnackbar.Opacity = 1;

        // Example: the snackbar stays fully visible for 2 seconds, fades out over the next 2, and
        // is collapsed when the fade completes, 4 seconds after the call.
        var fadeOut = new System.Windows.Media.Animation.DoubleAnimation
        {
            From = 1,
            To = 0,
            Duration = System.TimeSpan.FromSeconds(2),
            BeginTime = System.TimeSpan.FromSeconds(2)
        };
        fadeOut.Completed += (_, __) => GlobalSnackbar.Visibility = Visibility.Collapsed;
        // Starting a new animation on Opacity replaces any fade still running, so a second message
        // restarts the 4-second cycle.
        GlobalSnackbar.BeginAnimation(OpacityProperty, fadeOut);
    }
}
