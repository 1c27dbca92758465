using Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace Security;

/// <summary>The program's main window: a ribbon window holding a ribbon and a dock site with each part's main control
/// (the rich-text editor on its FlowDocument, the Markdown viewer, a barcode presenter, the fundamentals controls).
/// The suite's controls check their licence when they are created: with none installed, creating the window stops there.</summary>
public class MainWindow : RibbonWindow
{
    public MainWindow()
    {
        Title = "Security";
        Width = 1200;
        Height = 800;
        var ribbon = new Ribbon { TabRowToolBarContent = new RibbonTabRowToolBarViewModel() };
        var infoBar = new InfoBar { Title = "Security", IsOpen = true };
        DockPanel.SetDock(ribbon, Dock.Top);
        DockPanel.SetDock(infoBar, Dock.Top);
        Content = new DockPanel
        {
            Children =
            {
                ribbon,
                infoBar,
                new DockSite
                {
                    Child = new SplitContainer
                    {
                        Children =
                        {
                            new ToolWindowContainer
                            {
                                Windows =
                                {
                                    new ToolWindow { Title = "Markdown", Content = new Markdown() },
                                    new ToolWindow { Title = "Settings", Content = new SettingsGroup { Header = "Settings" } },
                                },
                            },
                            new Workspace
                            {
                                Content = new TabbedMdiHost
                                {
                                    Child = new TabbedMdiContainer
                                    {
                                        Windows =
                                        {
                                            new DocumentWindow { Title = "Document", Content = new RichTextEditor() },
                                            new DocumentWindow { Title = "Barcode", Content = new BarcodePresenter() },
                                        },
                                    },
                                },
                            },
                        },
                    },
                },
            },
        };
    }
}
