using Avalonia.Markup.Xaml;

namespace QuaneniaSoftware.Properties.Shared;

/// <summary>
/// The base of the markup extensions that put a localized string into XAML.
/// </summary>
/// <typeparam name="TName">The type of the string names.</typeparam>
public abstract class SRExtensionBase<TName> : MarkupExtension {

	/// <summary>Initializes a new instance of the <see cref="SRExtensionBase{TName}"/> class.</summary>
	protected SRExtensionBase() {
	}

	/// <summary>Initializes a new instance of the <see cref="SRExtensionBase{TName}"/> class with the string name.</summary>
	protected SRExtensionBase(TName name) {
		this.Name = name;
	}

	/// <summary>Gets or sets the string name.</summary>
	public abstract TName Name { get; set; }

	/// <summary>Returns the string.</summary>
	public abstract string ProvideValue();

	/// <inheritdoc/>
	public override object ProvideValue(IServiceProvider serviceProvider) => this.ProvideValue();
}
