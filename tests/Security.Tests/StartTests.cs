using Avalonia.Headless.XUnit;
using Xunit;

namespace Security.Tests;

public class StartTests
{
    [AvaloniaFact]
    public void MainWindowOpens()
    {
        var window = new MainWindow();
        window.Show();
        Assert.True(window.IsVisible);
        window.Close();
    }
}
