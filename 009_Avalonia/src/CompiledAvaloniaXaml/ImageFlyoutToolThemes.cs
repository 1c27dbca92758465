/*
 * Builds a control theme for ImageFlyoutTool that sets only its Template property, whose control
 * template creates its content later through a deferred factory. The service provider passed in
 * becomes the context that factory receives.
 */
namespace CompiledAvaloniaXaml {
    public partial class ImageFlyoutToolThemes {
            
              private partial class ThemeBuilderClosure {
                public static unsafe object BuildImageFlyoutToolTheme(global::System.IServiceProvider provideValueTarget) {
                    // The context is created once here and handed to the deferred factory, so
                    // services can still be resolved when the content is built later.
                    XamlIlContext.Context<global::Avalonia.Styling.Styles> xamlIlContext = CreateContext(provideValueTarget);
                    return new global::Avalonia.Styling.ControlTheme {
                      TargetType = typeof(global::Avalonia.Controls.Documents.Primitives.Toolbar.ImageFlyoutTool),
                      Setters = {
                        new global::Avalonia.Styling.Setter {
                          Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty,
                          Value = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate {
                            // No controls are built yet; the factory holds Build_77's raw function
                            // address and calls it only when the content is needed.
                            Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>(
                                (nint)(delegate*<global::System.IServiceProvider, object>)&Build_77,
                                xamlIlContext)
                          }
                        }
                      }
                    };
                }
              }
    }
    
}
