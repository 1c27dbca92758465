/*
 * Loads a XAML-defined style set and adds one instance to the current ModernTheme, using a static
 * flag so later calls return at once.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using System;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;
using static QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm.BarsMvvmResourceKeys;

namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm;

public class BarsMvvmResources : global::Avalonia.Styling.Styles {
    private static bool _resourcesLoaded;

    public BarsMvvmResources(IServiceProvider serviceProvider = null) {
        AvaloniaXamlLoader.Load(serviceProvider, this);
    }

    public static bool EnsureResourcesLoaded() {
        if (_resourcesLoaded)
            return true;

        // With no current theme the flag stays false, so a later call can retry.
        if (ModernTheme.TryGetCurrent(out var theme)) {
            _resourcesLoaded = true;
            var resourcesEntry = new BarsMvvmResources();
            theme.Add(resourcesEntry);
            return true;
        }

        return false;
    }
}
