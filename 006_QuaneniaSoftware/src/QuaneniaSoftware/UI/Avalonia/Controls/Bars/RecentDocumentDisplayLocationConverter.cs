using System;
using System.Globalization;
using System.IO;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;
/// <summary>
/// Converts a URI value to a display path or directory name.
/// </summary>
public class RecentDocumentDisplayLocationConverter : IValueConverter
{
    /// <inheritdoc />
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Check for a URI value
        if (value is Uri uri)
        {
            // Safely convert it to a string
            try
            {
                // Is it a file URI?
                if (uri.IsAbsoluteUri && (uri.Scheme?.Equals("file", StringComparison.OrdinalIgnoreCase) ?? false))
                {
                    // Get the local path
                    var localPath = uri.LocalPath;

                    // Check if the full path is wanted instead of the directory
                    var wantsFullPath = System.Convert.ToBoolean(parameter);
                    // With a null parameter Convert.ToBoolean gives false, so the directory is the
                    // default and the full path appears only when the parameter converts to true.
                    if (!wantsFullPath.Equals(true))
                    {
                        // Get the directory name
                        var directoryName = System.IO.Path.GetDirectoryName(localPath);
                        // A path with no parent, such as a root, gives an empty or null directory,
                        // so the full local path is shown instead.
                        return string.IsNullOrEmpty(directoryName) ? localPath : directoryName;
                    }

                    return localPath;
                }
            }
            catch { }

            // Fallback to converting to a string representation
            return uri.ToString();
        }

        // Values that are not URIs, including null, always show as an empty string rather than the
        // type name.
        return string.Empty;
    }

    /// <inheritdoc />
    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // A binding notification is returned instead of throwing, so a two-way binding reports an
        // error without raising an exception.
        return new BindingNotification(new NotImplementedException(), BindingErrorType.Error);
    }
}
