using System.Runtime.CompilerServices;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// The base of objects that report property changes.
/// </summary>
public abstract class ObservableObjectBase : INotifyPropertyChanged {

	/// <inheritdoc/>
	public event PropertyChangedEventHandler? PropertyChanged;

	/// <summary>Sets the field and raises <see cref="PropertyChanged"/> when the value changes; returns whether it changed.</summary>
	protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string? propertyName = null) {
		if (EqualityComparer<T>.Default.Equals(field, value))
			return false;
		field = value;
		this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		return true;
	}
}
