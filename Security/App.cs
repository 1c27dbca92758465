/*
 * Sets up the application: the Fluent theme, then the suite's ModernTheme, and a MainWindow when
 * running under a desktop lifetime.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Themes.Fluent;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace Security;

public class App : Application
{
    public override void Initialize()
    {
        Styles.Add(new FluentTheme());
        // ModernTheme.TryGetCurrent searches Application.Styles, so the theme must be added here
        // for LayoutSettings to find it.
        Styles.Add(new ModernTheme());
    }

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            desktop.MainWindow = new MainWindow();
        base.OnFrameworkInitializationCompleted();
    }
}
