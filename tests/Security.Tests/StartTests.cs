using System.ComponentModel;
using Avalonia.Headless.XUnit;
using Xunit;

namespace Security.Tests;

public class StartTests
{
    // The start creates the suite's controls; without a licence the first of them refuses, and the window with it.
    [AvaloniaFact]
    public void MainWindowIsRefusedByLicence() => Assert.Throws<System.ComponentModel.LicenseException>(() => new MainWindow());
}
