/*
 * Base for bindable objects: SetProperty stores a new value and raises PropertyChanged only when
 * it differs, returning true in that case, with the caller's property name filled in
 * automatically.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Dorrira.Core.Base;

public abstract class ObservableObject : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        // A null or empty name, which binding would treat as all properties changed, is dropped
        // here and raises nothing.
        if (string.IsNullOrEmpty(propertyName))
            return;

        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
        if (Equals(field, value))
            return false;

        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }
}
