/*
 * Builds converter objects on request: each static Build method takes a service provider, creates
 * a context from it, and returns a fresh converter whose Filter flags choose which corners or
 * sides pass through. No state is shared between calls because every method constructs a new
 * instance, so callers can keep or reuse each result independently. Four methods return Avalonia
 * corner-radius filters, one for each pair of adjacent corners. The other four return
 * ThicknessConverter objects, each keeping three of the four Sides.
 */
namespace CompiledAvaloniaXaml
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public partial class dw
    {
        private partial class XamlClosure_1
        {
            /// <summary>
            /// Keeps only the two bottom corners. For example, an input CornerRadius of 4 on every
            /// corner comes out as 0,0,4,4, read in top-left, top-right, bottom-right, bottom-left
            /// order.
            /// </summary>
            public static object Build_158(global::System.IServiceProvider param)
            {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(param);
                return new global::Avalonia.Controls.Converters.CornerRadiusFilterConverter
                {
                    Filter = global::Avalonia.Controls.Converters.Corners.BottomLeft | global::Avalonia.Controls.Converters.Corners.BottomRight
                };
            }
            /// <summary>
            /// Keeps the left pair, TopLeft and BottomLeft, so a uniform radius of 4 becomes
            /// 4,0,0,4.
            /// </summary>
            public static object Build_159(global::System.IServiceProvider param)
            {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(param);
                return new global::Avalonia.Controls.Converters.CornerRadiusFilterConverter
                {
                    Filter = global::Avalonia.Controls.Converters.Corners.TopLeft | global::Avalonia.Controls.Converters.Corners.BottomLeft
                };
            }
            /// <summary>
            /// Keeps the right pair, so a uniform radius of 4 becomes 0,4,4,0.
            /// </summary>
            public static object Build_160(global::System.IServiceProvider param)
            {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(param);
                return new global::Avalonia.Controls.Converters.CornerRadiusFilterConverter
                {
                    Filter = global::Avalonia.Controls.Converters.Corners.TopRight | global::Avalonia.Controls.Converters.Corners.BottomRight
                };
            }
            /// <summary>
            /// Keeps the top pair, so a uniform radius of 4 becomes 4,4,0,0.
            /// </summary>
            public static object Build_161(global::System.IServiceProvider param)
            {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(param);
                return new global::Avalonia.Controls.Converters.CornerRadiusFilterConverter
                {
                    Filter = global::Avalonia.Controls.Converters.Corners.TopLeft | global::Avalonia.Controls.Converters.Corners.TopRight
                };
            }
            /// <summary>
            /// The Sides values are combined with bitwise OR, so one Filter value holds three sides
            /// at once; this variant leaves Top out of the set.
            /// </summary>
            public static object 
            Build_162(global::System.IServiceProvider param)
            {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(param);
                return new global::QuaneniaSoftware.UI.Avalonia.Controls.Converters.ThicknessConverter
                {
                    Filter = global::QuaneniaSoftware.UI.Avalonia.Sides.Left | global::QuaneniaSoftware.UI.Avalonia.Sides.Right | global::QuaneniaSoftware.UI.Avalonia.Sides.Bottom
                };
            }
            /// <summary>
            /// Same construction as the method above, with Right as the side missing from the
            /// combined Filter.
            /// </summary>
            public static object 
            Build_163(global::System.IServiceProvider param)
            {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(param);
                return new global::QuaneniaSoftware.UI.Avalonia.Controls.Converters.ThicknessConverter
                {
                    Filter = global::QuaneniaSoftware.UI.Avalonia.Sides.Left | global::QuaneniaSoftware.UI.Avalonia.Sides.Top | global::QuaneniaSoftware.UI.Avalonia.Sides.Bottom
                };
            }
            /// <summary>
            /// Same construction, with Left as the side missing from the Filter.
            /// </summary>
            public static object 
            Build_164(global::System.IServiceProvider param)
            {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(param);
                return new global::QuaneniaSoftware.UI.Avalonia.Controls.Converters.ThicknessConverter
                {
                    Filter = global::QuaneniaSoftware.UI.Avalonia.Sides.Top | global::QuaneniaSoftware.UI.Avalonia.Sides.Right | global::QuaneniaSoftware.UI.Avalonia.Sides.Bottom
                };
            }
            /// <summary>
            /// Leaves out Bottom, so this is the only variant whose Filter keeps Top, Left and
            /// Right together.
            /// </summary>
            public static object 
            Build_165(global::System.IServiceProvider param)
            {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(param);
                return new global::QuaneniaSoftware.UI.Avalonia.Controls.Converters.ThicknessConverter
                {
                    Filter = global::QuaneniaSoftware.UI.Avalonia.Sides.Left | global::QuaneniaSoftware.UI.Avalonia.Sides.Top | global::QuaneniaSoftware.UI.Avalonia.Sides.Right
                };
            }
        }
    }
}
