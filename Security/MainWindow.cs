using Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

namespace Security;

/// <summary>The program's main window; each part's main control is joined here as the part comes into the build.</summary>
public class MainWindow : Window
{
    public MainWindow()
    {
        Title = "Security";
        Width = 1200;
        Height = 800;
        Content = new BarcodePresenter();
    }
}
