using Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

namespace Security;

/// <summary>The program's main window: a ribbon window holding each part's main control.
/// The suite's controls check their licence when they are created: with none installed, creating the window stops there.</summary>
public class MainWindow : RibbonWindow
{
    public MainWindow()
    {
        Title = "Security";
        Width = 1200;
        Height = 800;
        var ribbon = new Ribbon { TabRowToolBarContent = new RibbonTabRowToolBarViewModel() };
        DockPanel.SetDock(ribbon, Dock.Top);
        Content = new DockPanel
        {
            Children =
            {
                ribbon,
                new InfoBar { Title = "Security", IsOpen = true },
                new SettingsGroup { Header = "Settings" },
                new BarcodePresenter(),
            },
        };
    }
}
