/*
 * A vector-drawing image that fills itself from its XAML markup when constructed.
 */
namespace QuaneniaSoftware.UI.Avalonia.Images
{
    using global::Avalonia.Markup.Xaml;
    using global::Avalonia.Media;
    using global::System;

    public class DataVisualizationLogo48 : DrawingImage
    {
        public DataVisualizationLogo48(IServiceProvider serviceProvider = null)
        {
            // Loading here populates the drawing; without it the image would stay empty.
            AvaloniaXamlLoader.Load(serviceProvider, this);
        }
    }

}
