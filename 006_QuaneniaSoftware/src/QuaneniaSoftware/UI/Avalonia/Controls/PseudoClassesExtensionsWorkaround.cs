/*
 * Toggles a named pseudo-class on an Avalonia pseudo-class set: true adds it, false removes it.
 */
using System;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

internal static class PseudoClassesExtensionsWorkaround
{
    public static void SetWorkaround(
        this IPseudoClasses classes,
        string name,
        bool value)
    {
        // Only the set is null-checked; name goes straight to Add or Remove.
        if (classes is null) throw new ArgumentNullException(nameof(classes));
        if (value)
            classes.Add(name);
        else
            classes.Remove(name);
    }
}
