/*
 * Builds a data template that Avalonia applies to BarGalleryViewModel instances, with content
 * produced by a factory delegate.
 */
using System;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;

namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm
{
    public partial class BarsMvvmResources : Styles
    {
        private static DataTemplate CreateBarGalleryTemplate()
        {
            DataTemplate dataTemplate = new DataTemplate();
            dataTemplate.DataType = typeof(BarGalleryViewModel);
            // The cast turns the method group into a delegate, so it can be assigned to the
            // object-typed Content property.
            dataTemplate.Content = (Func<IServiceProvider, object>)BuildBarGalleryContent;
            return dataTemplate;
        }
    }
}
