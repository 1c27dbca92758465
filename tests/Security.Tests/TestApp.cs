/*
 * Registers a headless app built on the real App type, so the Avalonia tests run without a
 * display.
 */
using Avalonia;
using Avalonia.Headless;

[assembly: AvaloniaTestApplication(typeof(Security.Tests.TestApp))]

namespace Security.Tests;

public static class TestApp
{
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<Security.App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
