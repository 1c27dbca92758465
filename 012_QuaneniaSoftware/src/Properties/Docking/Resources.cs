namespace QuaneniaSoftware.Properties.Docking;

/// <summary>
/// Gives access to the docking strings in Resources.resx.
/// </summary>
internal static class Resources
{
	private static System.Resources.ResourceManager? resourceManager;

	/// <summary>Gets the resource manager of the docking strings.</summary>
	internal static System.Resources.ResourceManager ResourceManager =>
		resourceManager ??= new System.Resources.ResourceManager("QuaneniaSoftware.Properties.Docking.Resources", typeof(Resources).Assembly);
}
