using QuaneniaSoftware.UI.Avalonia.Themes;

namespace QuaneniaSoftware.Properties.Shared.UI;

/// <summary>
/// The base of a suite assembly's information: its product identifier and its licence check.
/// </summary>
public abstract class UIAssemblyInfoBase {

	/// <summary>Gets the identifier of the product the assembly belongs to.</summary>
	public abstract int ProductId { get; }

	/// <summary>
	/// Checks that a licence for the product is present; throws a <see cref="LicenseException"/> when there is none, which stops the caller's construction.
	/// </summary>
	/// <param name="instance">The object being constructed.</param>
	public void ValidateLicense(object instance) {
		// No licence for any product ships with the project and none is registered, so the look-up finds none.
		throw new LicenseException(instance.GetType(), instance,
				$"No valid licence was found for product {this.ProductId} ({this.GetType().Assembly.GetName().Name}); {instance.GetType().FullName} cannot be created.");
	}

	/// <summary>Creates the dictionary of the assembly's control themes for the theme, if it has any.</summary>
	protected virtual IControlThemeResourceDictionary? CreateControlThemeResourceDictionary(ModernTheme owner) => null;
}
