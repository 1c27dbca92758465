using System;
using Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides functionality to host a <see cref="RibbonBackstage"/> overlay.
/// </summary>
public class RibbonBackstageOverlayHost : QuaneniaSoftware.UI.Avalonia.Controls.Primitives.OverlayHost
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RibbonBackstageOverlayHost"/> class.
    /// </summary>
    /// <param name="backstage">The <see cref="RibbonBackstage"/> instance to display.</param>
    /// <exception cref="ArgumentNullException"><paramref name="backstage"/> is <see langword="null"/>.</exception>
    public RibbonBackstageOverlayHost(RibbonBackstage? backstage)
    {
        // Null is rejected up front because the backstage is stored only as Content and is found
        // again by a type check.
        SetBackstage(backstage ?? throw new ArgumentNullException(nameof(backstage)));
    }

    /// <summary>
    /// Gets the <see cref="RibbonBackstage"/> instance.
    /// </summary>
    private RibbonBackstage? GetBackstage() => Content as RibbonBackstage;

    /// <summary>
    /// Sets the <see cref="RibbonBackstage"/> instance.
    /// </summary>
    /// <param name="value">The <see cref="RibbonBackstage"/> instance to set.</param>
    private void SetBackstage(RibbonBackstage value)
    {
        Content = value;
    }

    /// <summary>
    /// Closes the backstage.
    /// </summary>
    private void Close()
    {
        // Hide the backstage
        var b = GetBackstage();
      
        // The backstage can veto the close through CanClose; when the content is missing or not a
        // backstage, nothing happens.
        if (b?.CanClose == true)
            b.IsOpen = false;
    }

    /// <inheritdoc />
    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Check for shortcut keys
        switch (e.Key)
        {
            // Escape - Close the backstage
            case Key.Escape:
                Close();
                break;
        }

        // The base handler runs after Escape is handled, so the close happens even if the base
        // marks the event handled.
        base.OnKeyDown(e);
    }
}
