/*
 * Factory methods that each take a service provider and return a new converter object, one for
 * platform key gestures and one math converter.
 */
namespace CompiledAvaloniaXaml
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public partial class _N
    {
        private partial class XamlClosure_1
        {
            public static object Build_62(global::System.IServiceProvider prov)
            {
                var context = CreateContext(prov);
                // Every call constructs a new instance, so two calls never return the same object.
                return new global::Avalonia.Controls.Converters.PlatformKeyGestureConverter();
            }

            public static object Build_63(global::System.IServiceProvider prov)
            {
                var context = CreateContext(prov);
                return new global::QuaneniaSoftware.UI.Avalonia.Controls.Converters.MathConverter();
            }
        }
    }
}
