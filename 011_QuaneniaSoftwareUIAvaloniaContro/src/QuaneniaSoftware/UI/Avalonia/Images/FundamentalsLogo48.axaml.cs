/*
 * A drawing image whose content is loaded from its paired XAML when constructed, using the
 * optional service provider.
 */
namespace QuaneniaSoftware.UI.Avalonia.Images
{
    public class FundamentalsLogo48 : global::Avalonia.Media.DrawingImage
    {
        public FundamentalsLogo48(global::System.IServiceProvider? serviceProvider = default(global::System.IServiceProvider))
        {
            global::Avalonia.Markup.Xaml.AvaloniaXamlLoader.Load(serviceProvider, this);
        }
    }
}
