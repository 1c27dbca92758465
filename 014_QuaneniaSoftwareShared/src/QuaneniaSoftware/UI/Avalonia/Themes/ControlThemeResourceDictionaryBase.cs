namespace QuaneniaSoftware.UI.Avalonia.Themes;

/// <summary>
/// A dictionary of an assembly's control themes, keyed by control type.
/// </summary>
public interface IControlThemeResourceDictionary {
}

/// <summary>
/// The base of the dictionaries that register a <see cref="ModernTheme"/>'s control themes under their control types.
/// </summary>
public abstract class ControlThemeResourceDictionaryBase : ResourceDictionary, IControlThemeResourceDictionary {

	/// <summary>Initializes a new instance of the <see cref="ControlThemeResourceDictionaryBase"/> class.</summary>
	protected ControlThemeResourceDictionaryBase() {
	}

	/// <summary>Adds, under the control type, the control theme the owner holds for the kind; adds nothing when it holds none.</summary>
	protected void AddControlTheme(ModernTheme owner, Type controlType, ControlThemeKind kind) {
		if (owner.TryGetControlTheme(kind, out var controlTheme))
			this[controlType] = controlTheme;
	}
}
