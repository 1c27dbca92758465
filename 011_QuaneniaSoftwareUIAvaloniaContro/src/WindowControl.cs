using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Metadata;
using Avalonia.Styling;
using Avalonia.VisualTree;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Logging;
using QuaneniaSoftware.Properties.Fundamentals;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Input;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// A styled window template control that is compatible with custom window chrome including title bar and resizing support.
/// This renders the window shadow, border frame, corners, and inner frame that constitutes a complete window frame.
/// </summary>
[PseudoClasses(":active")]
[TemplatePart("PART_TitleBar", typeof(ChromedTitleBar))]
[PseudoClasses(":maximized", ":minimized", ":normal")]
public class WindowControl : ContentControl
{
	private Popup? popup;
	private IPointer? pointer;
	private Point startPointerScreenPoint;
	private Point startDragBoundsPoint;
	private Size startDragBounds;
	private readonly Logger? logger;
	private bool isDragMoving;
	private bool isDragResizing;
	private static double minimizedWidth = 200;
	private ResizeOperation resizeOperation = ResizeOperation.None;
	private ChromedTitleBar? titleBar;
	private readonly WindowControlTemplateSettings templateSettings = new();

	// DelegateCommand declarations are lazy.
	private DelegateCommand<object?>? closeCommand;

	/// <summary>
	/// Identifies the <see cref="CanClose"/> styled property.
	/// </summary>
	public static readonly StyledProperty<bool> CanCloseProperty =
		AvaloniaProperty.Register<WindowControl, bool>(nameof(CanClose), true);

	/// <summary>
	/// Identifies the <see cref="CanResize"/> styled property.
	/// </summary>
	public static readonly StyledProperty<bool> CanResizeProperty =
		AvaloniaProperty.Register<WindowControl, bool>(nameof(CanResize), true);

	/// <summary>
	/// Identifies the <see cref="CloseCommand"/> direct property.
	/// </summary>
	public static readonly DirectProperty<WindowControl, ICommand?> CloseCommandProperty =
		AvaloniaProperty.RegisterDirect<WindowControl, ICommand?>(nameof(CloseCommand), o => o.CloseCommand);

	/// <summary>
	/// Identifies the <see cref="Elevation"/> styled property.
	/// </summary>
	public static readonly StyledProperty<int> ElevationProperty =
		ShadowChrome.ElevationProperty.AddOwner<WindowControl>(new StyledPropertyMetadata<int>(8));

	/// <summary>
	/// Identifies the <see cref="HasTitleBar"/> styled property.
	/// </summary>
	public static readonly StyledProperty<bool> HasTitleBarProperty =
		AvaloniaProperty.Register<WindowControl, bool>(nameof(HasTitleBar), true);

	/// <summary>
	/// Identifies the <see cref="Icon"/> styled property.
	/// </summary>
	public static readonly StyledProperty<object?> IconProperty =
		AvaloniaProperty.Register<WindowControl, object?>(nameof(Icon));

	/// <summary>
	/// Identifies the <see cref="IconTemplate"/> styled property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> IconTemplateProperty =
		AvaloniaProperty.Register<WindowControl, IDataTemplate?>(nameof(IconTemplate));

	/// <summary>
	/// Identifies the <see cref="InnerBorderBrush"/> styled property.
	/// </summary>
	public static readonly StyledProperty<IBrush?> InnerBorderBrushProperty =
		AvaloniaProperty.Register<WindowControl, IBrush?>(nameof(InnerBorderBrush));

	/// <summary>
	/// Identifies the <see cref="IsActive"/> styled property.
	/// </summary>
	public static readonly StyledProperty<bool> IsActiveProperty =
		ThemeProperties.IsActiveProperty.AddOwner<WindowControl>();

	/// <summary>
	/// Identifies the <see cref="IsCloseButtonAllowed"/> styled property.
	/// </summary>
	public static readonly StyledProperty<bool> IsCloseButtonAllowedProperty =
		AvaloniaProperty.Register<WindowControl, bool>(nameof(IsCloseButtonAllowed), true);

	/// <summary>
	/// Identifies the <see cref="IsIconVisible"/> styled property.
	/// </summary>
	public static readonly StyledProperty<bool?> IsIconVisibleProperty =
		AvaloniaProperty.Register<WindowControl, bool?>(nameof(IsIconVisible));

	/// <summary>
	/// Identifies the <see cref="IsMaximizeButtonAllowed"/> styled property.
	/// </summary>
	public static readonly StyledProperty<bool> IsMaximizeButtonAllowedProperty =
		AvaloniaProperty.Register<WindowControl, bool>(nameof(IsMaximizeButtonAllowed), true);

	/// <summary>
	/// Identifies the <see cref="IsMaximizedFrameVisible"/> styled property.
	/// </summary>
	public static readonly StyledProperty<bool> IsMaximizedFrameVisibleProperty =
		AvaloniaProperty.Register<WindowControl, bool>(nameof(IsMaximizedFrameVisible), true);

	/// <summary>
	/// Identifies the <see cref="IsMinimizeButtonAllowed"/> styled property.
	/// </summary>
	public static readonly StyledProperty<bool> IsMinimizeButtonAllowedProperty =
		AvaloniaProperty.Register<WindowControl, bool>(nameof(IsMinimizeButtonAllowed), true);

	/// <summary>
	/// Identifies the <see cref="IsRestoreButtonAllowed"/> styled property.
	/// </summary>
	public static readonly StyledProperty<bool> IsRestoreButtonAllowedProperty =
		AvaloniaProperty.Register<WindowControl, bool>(nameof(IsRestoreButtonAllowed), true);

	/// <summary>
	/// Identifies the <see cref="IsShadowEnabled"/> styled property.
	/// </summary>
	public static readonly StyledProperty<bool> IsShadowEnabledProperty =
		ShadowChrome.IsShadowEnabledProperty.AddOwner<WindowControl>();

	/// <summary>
	/// Identifies the <see cref="Left"/> styled property.
	/// </summary>
	public static readonly StyledProperty<double> LeftProperty =
		AvaloniaProperty.Register<WindowControl, double>(nameof(Left));

	/// <summary>
	/// Identifies the <see cref="MaximizeCommand"/> direct property.
	/// </summary>
	public static readonly DirectProperty<WindowControl, ICommand?> MaximizeCommandProperty =
		AvaloniaProperty.RegisterDirect<WindowControl, ICommand?>(nameof(MaximizeCommand), o => o.MaximizeCommand);

	/// <summary>
	/// Identifies the <see cref="MinimizeCommand"/> direct property.
	/// </summary>
	public static readonly DirectProperty<WindowControl, ICommand?> MinimizeCommandProperty =
		AvaloniaProperty.RegisterDirect<WindowControl, ICommand?>(nameof(MinimizeCommand), o => o.MinimizeCommand);

	/// <summary>
	/// Identifies the <see cref="RestoreCommand"/> direct property.
	/// </summary>
	public static readonly DirectProperty<WindowControl, ICommand?> RestoreCommandProperty =
		AvaloniaProperty.RegisterDirect<WindowControl, ICommand?>(nameof(RestoreCommand), o => o.RestoreCommand);

	/// <summary>
	/// Identifies the <see cref="RestoredBounds"/> styled property.
	/// </summary>
	public static readonly StyledProperty<Rect> RestoredBoundsProperty =
		AvaloniaProperty.Register<WindowControl, Rect>(nameof(RestoredBounds), new Rect(0, 0, 300, 200));

	/// <summary>
	/// Identifies the <see cref="ShadowColor"/> styled property.
	/// </summary>
	public static readonly StyledProperty<Color> ShadowColorProperty =
		ShadowChrome.ShadowColorProperty.AddOwner<WindowControl>();

	/// <summary>
	/// Identifies the <see cref="ShadowOpacity"/> styled property.
	/// </summary>
	public static readonly StyledProperty<double> ShadowOpacityProperty =
		ShadowChrome.ShadowOpacityProperty.AddOwner<WindowControl>();

	/// <summary>
	/// Identifies the <see cref="TitleBarTheme"/> styled property.
	/// </summary>
	public static readonly StyledProperty<ControlTheme?> TitleBarThemeProperty =
		AvaloniaProperty.Register<WindowControl, ControlTheme?>(nameof(TitleBarTheme));

	/// <summary>
	/// Identifies the <see cref="Title"/> styled property.
	/// </summary>
	public static readonly StyledProperty<string?> TitleProperty =
		AvaloniaProperty.Register<WindowControl, string?>(nameof(Title));

	/// <summary>
	/// Identifies the <see cref="Top"/> styled property.
	/// </summary>
	public static readonly StyledProperty<double> TopProperty =
		AvaloniaProperty.Register<WindowControl, double>(nameof(Top));

	/// <summary>
	/// Identifies the <see cref="WindowState"/> styled property.
	/// </summary>
	public static readonly StyledProperty<WindowState> WindowStateProperty =
		AvaloniaProperty.Register<WindowControl, WindowState>(nameof(WindowState));

	/// <summary>
	/// Identifies the <see cref="ActivatedEvent"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> ActivatedEvent =
		RoutedEvent.Register<WindowControl, RoutedEventArgs>(nameof(Activated), RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the <see cref="ClosedEvent"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> ClosedEvent =
		RoutedEvent.Register<WindowControl, RoutedEventArgs>(nameof(Closed), RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the <see cref="ClosingEvent"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<CancelRoutedEventArgs> ClosingEvent =
		RoutedEvent.Register<WindowControl, CancelRoutedEventArgs>(nameof(Closing), RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the <see cref="DeactivatedEvent"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> DeactivatedEvent =
		RoutedEvent.Register<WindowControl, RoutedEventArgs>(nameof(Deactivated), RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the <see cref="DragMovedEvent"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> DragMovedEvent =
		RoutedEvent.Register<WindowControl, RoutedEventArgs>(nameof(DragMoved), RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the <see cref="DragMovingEvent"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<CancelRoutedEventArgs> DragMovingEvent =
		RoutedEvent.Register<WindowControl, CancelRoutedEventArgs>(nameof(DragMoving), RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the <see cref="DragResizedEvent"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> DragResizedEvent =
		RoutedEvent.Register<WindowControl, RoutedEventArgs>(nameof(DragResized), RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the <see cref="DragResizingEvent"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<CancelRoutedEventArgs> DragResizingEvent =
		RoutedEvent.Register<WindowControl, CancelRoutedEventArgs>(nameof(DragResizing), RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the <see cref="LocationChangedEvent"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> LocationChangedEvent =
		RoutedEvent.Register<WindowControl, RoutedEventArgs>(nameof(LocationChanged), RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the <see cref="OpenedEvent"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> OpenedEvent =
		RoutedEvent.Register<WindowControl, RoutedEventArgs>(nameof(Opened), RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the <see cref="StateChangedEvent"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> StateChangedEvent =
		RoutedEvent.Register<WindowControl, RoutedEventArgs>(nameof(StateChanged), RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the <see cref="TitleBarDoubleTappedEvent"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> TitleBarDoubleTappedEvent =
		RoutedEvent.Register<WindowControl, RoutedEventArgs>(nameof(TitleBarDoubleTapped), RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the <see cref="TitleBarMenuOpeningEvent"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<MenuEventArgs> TitleBarMenuOpeningEvent =
		RoutedEvent.Register<WindowControl, MenuEventArgs>(nameof(TitleBarMenuOpening), RoutingStrategies.Bubble);

	/// <summary>
	/// Called when the <see cref="Activated" /> event occurs.
	/// </summary>
	public event EventHandler<RoutedEventArgs>? Activated
	{
		add { AddHandler(ActivatedEvent, value, RoutingStrategies.Direct | RoutingStrategies.Bubble); }
		remove { RemoveHandler(ActivatedEvent, value); }
	}

	/// <summary>
	/// Called when the <see cref="Closed" /> event occurs.
	/// </summary>
	public event EventHandler<RoutedEventArgs>? Closed
	{
		add { AddHandler(ClosedEvent, value, RoutingStrategies.Direct | RoutingStrategies.Bubble); }
		remove { RemoveHandler(ClosedEvent, value); }
	}

	/// <summary>
	/// Called when the <see cref="Closing" /> event occurs.
	/// </summary>
	public event EventHandler<CancelRoutedEventArgs>? Closing
	{
		add { AddHandler(ClosingEvent, value, RoutingStrategies.Direct | RoutingStrategies.Bubble); }
		remove { RemoveHandler(ClosingEvent, value); }
	}

	/// <summary>
	/// Called when the <see cref="Deactivated" /> event occurs.
	/// </summary>
	public event EventHandler<RoutedEventArgs>? Deactivated
	{
		add { AddHandler(DeactivatedEvent, value, RoutingStrategies.Direct | RoutingStrategies.Bubble); }
		remove { RemoveHandler(DeactivatedEvent, value); }
	}

	/// <summary>
	/// Called when the <see cref="DragMoved" /> event occurs.
	/// </summary>
	public event EventHandler<RoutedEventArgs>? DragMoved
	{
		add { AddHandler(DragMovedEvent, value, RoutingStrategies.Direct | RoutingStrategies.Bubble); }
		remove { RemoveHandler(DragMovedEvent, value); }
	}

	/// <summary>
	/// Called when the <see cref="DragMoving" /> event occurs.
	/// </summary>
	public event EventHandler<CancelRoutedEventArgs>? DragMoving
	{
		add { AddHandler(DragMovingEvent, value, RoutingStrategies.Direct | RoutingStrategies.Bubble); }
		remove { RemoveHandler(DragMovingEvent, value); }
	}

	/// <summary>
	/// Called when the <see cref="DragResized" /> event occurs.
	/// </summary>
	public event EventHandler<RoutedEventArgs>? DragResized
	{
		add { AddHandler(DragResizedEvent, value, RoutingStrategies.Direct | RoutingStrategies.Bubble); }
		remove { RemoveHandler(DragResizedEvent, value); }
	}

	/// <summary>
	/// Called when the <see cref="DragResizing" /> event occurs.
	/// </summary>
	public event EventHandler<CancelRoutedEventArgs>? DragResizing
	{
		add { AddHandler(DragResizingEvent, value, RoutingStrategies.Direct | RoutingStrategies.Bubble); }
		remove { RemoveHandler(DragResizingEvent, value); }
	}

	/// <summary>
	/// Called when the <see cref="LocationChanged" /> event occurs.
	/// </summary>
	public event EventHandler<RoutedEventArgs>? LocationChanged
	{
		add { AddHandler(LocationChangedEvent, value, RoutingStrategies.Direct | RoutingStrategies.Bubble); }
		remove { RemoveHandler(LocationChangedEvent, value); }
	}

	/// <summary>
	/// Called when the <see cref="Opened" /> event occurs.
	/// </summary>
	public event EventHandler<RoutedEventArgs>? Opened
	{
		add { AddHandler(OpenedEvent, value, RoutingStrategies.Direct | RoutingStrategies.Bubble); }
		remove { RemoveHandler(OpenedEvent, value); }
	}

	/// <summary>
	/// Called when the <see cref="StateChanged" /> event occurs.
	/// </summary>
	public event EventHandler<RoutedEventArgs>? StateChanged
	{
		add { AddHandler(StateChangedEvent, value, RoutingStrategies.Direct | RoutingStrategies.Bubble); }
		remove { RemoveHandler(StateChangedEvent, value); }
	}

	/// <summary>
	/// Called when the <see cref="TitleBarDoubleTapped" /> event occurs.
	/// </summary>
	public event EventHandler<RoutedEventArgs>? TitleBarDoubleTapped
	{
		add { AddHandler(TitleBarDoubleTappedEvent, value, RoutingStrategies.Direct | RoutingStrategies.Bubble); }
		remove { RemoveHandler(TitleBarDoubleTappedEvent, value); }
	}

	/// <summary>
	/// Called when the <see cref="TitleBarMenuOpening" /> event occurs.
	/// </summary>
	public event EventHandler<MenuEventArgs>? TitleBarMenuOpening
	{
		add { AddHandler(TitleBarMenuOpeningEvent, value, RoutingStrategies.Direct | RoutingStrategies.Bubble); }
		remove { RemoveHandler(TitleBarMenuOpeningEvent, value); }
	}

	/// <summary>
	/// Performs static initialization.
	/// </summary>
	static WindowControl()
	{
		// Inner corner radii depend on both border thickness and corner radius, so either change
		// recomputes them.
		BorderThicknessProperty.Changed.AddClassHandler<WindowControl>(static (x, _) => x.UpdateTemplateSettings());
		// Updates the close command's enabled state when CanClose changes.
		CanCloseProperty.Changed.AddClassHandler<WindowControl>(static (x, _) => x.queryCommands());
		CornerRadiusProperty.Changed.AddClassHandler<WindowControl>(static (x, _) => x.UpdateTemplateSettings());
		IsActiveProperty.Changed.AddClassHandler<WindowControl>(static (x, _) => x.isActiveChanged());
		LeftProperty.Changed.AddClassHandler<WindowControl>(static (x, _) => x.OnLocationChanged());
		// Setting RestoredBounds only moves the window while it is Normal; in other states the
		// value waits for the next restore.
		RestoredBoundsProperty.Changed.AddClassHandler<WindowControl>(static (x, _) =>
		{
			// Restore bounds and leave state as is.
			if (x.WindowState == WindowState.Normal && x.RestoredBounds != default)
				x.LayoutBounds = x.RestoredBounds;
		});
		TopProperty.Changed.AddClassHandler<WindowControl>(static (x, _) => x.OnLocationChanged());
		WindowStateProperty.Changed.AddClassHandler<WindowControl>(static (x, e) => x.windowStateChanged(e));
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="WindowControl"/> class.
	/// </summary>
	public WindowControl()
	{
		// Runs before any other setup, so an invalid license stops construction.
		AssemblyInfo.Instance.ValidateLicense(this);

		this.logger = LoggerFactory.DefaultInstance.CreateLogger(this.GetType());
	}

	/// <summary>
	/// Activates the window.
	/// </summary>
	/// <returns><see langword="true"/> if the window is active after the operation; otherwise, <see langword="false"/>.</returns>
	public virtual bool Activate()
	{
		// Use topmost focusable child if one exists and give it focus
		var actualToBeFocussed = this.GetFirstFocusableVisualDescendant() ?? this;

		// If we could not give focus then check that we actually have keyboard focus to see if we are active
		return actualToBeFocussed.Focus() || actualToBeFocussed.IsKeyboardFocusWithin;
	}

	/// <summary>
	/// Gets a value that indicates if <see cref="WindowState"/> bounds change have their own logic in a derived control.
	/// </summary>
	protected virtual bool AreWindowStateBoundsChangedWithExternalLogic => false;

	/// <summary>
	/// Gets a value indicating whether the window can be closed.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the window is in a state where it can be closed; otherwise, <see langword="false"/>.
	/// </value>
	public bool CanClose
	{
		get => GetValue(CanCloseProperty);
		set => SetValue(CanCloseProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the window can be resized.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the window is in a state where it can be resized; otherwise, <see langword="false"/>.
	/// </value>
	public bool CanResize
	{
		get => GetValue(CanResizeProperty);
		set => SetValue(CanResizeProperty, value);
	}

	/// <summary>
	/// Close the window.
	/// </summary>
	public void Close()
	{
		// A hidden window is treated as closed already, so no Closing or Closed events are raised.
		if (!IsVisible)
			return;

		if (this.OnClosing())
			return;  // Closing canceled by caller or style

		IsVisible = false;
		this.OnClosed();
	}

	/// <summary>
	/// Gets the command that closes the window.
	/// </summary>
	/// <value>A command that may be invoked or observed.</value>
	/// <remarks>
	/// Use Binding on TitleBar.CloseCommand property to control this for the entire window.
	/// This CloseCommand is added so that a single window can optionally have its own close button.
	/// </remarks>
	public ICommand? CloseCommand => closeCommand ??= new DelegateCommand<object?>(executeCloseCommand, canExecuteCloseCommand);

	/// <summary>
	/// Starts a drag move on the window.
	/// </summary>
	/// <param name="e">The event args.</param>
	public void DragMove(PointerPressedEventArgs e) => StartDragMove(e);

	/// <summary>
	/// Gets or sets the elevation for controls with shadows. The elevation levels are similar to those from Material Design.
	/// </summary>
	/// <value>
	/// The shadow elevation.
	/// </value>
	public int Elevation
	{
		get => GetValue(ElevationProperty);
		set => SetValue(ElevationProperty, value);
	}

	/// <summary>
	/// Gets the adjusted bounds that optionally apply external logic on restrictions like position and/or dimensions.
	/// </summary>
	/// <param name="bounds">The proposed bounds.</param>
	/// <param name="resizeOperation">The resize operation that led to these bounds.</param>
	/// <returns>The adjusted bounds.</returns>
	public virtual Rect GetAdjustedBounds(Rect bounds, ResizeOperation resizeOperation)
	{
		return bounds;
	}

	/// <summary>
	/// Returns the parent visual element that is used to determine where the pointer location is relative to when querying that parent's size.
	/// </summary>
	/// <returns>The parent visual.</returns>
	protected virtual Visual? GetParentElementForRelativePointerLocation()
	{
		// A templated control looks up from its templated parent, so the panel found is the one
		// holding the whole window.
		var parent = TemplatedParent as Visual ?? this;

		return parent.FindAncestorOfType<Panel>(false);
	}

	/// <summary>
	/// Gets a value that indicates whether to enable the built-in title bar drawing.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the built-in title bar drawing is enabled; otherwise, <see langword="false"/>.
	/// You may opt to disable this if using own custom title bar.
	/// You must still respect and adjust window bounds and style appropriately.
	/// </value>
	public bool HasTitleBar
	{
		get => GetValue(HasTitleBarProperty);
		set => SetValue(HasTitleBarProperty, value);
	}

	/// <summary>
	/// Hit-tests a point in the control to determine if we should resize or just drag-move.
	/// </summary>
	/// <param name="point">The point.</param>
	/// <returns>The resize operation.</returns>
	public ResizeOperation HitTestResizeOperation(Point point)
	{
		if ((CanResize) && (WindowState == WindowState.Normal))
		{
			var bounds = new Rect(new(0, 0), Bounds.Size);

			// ContainsExclusive drops points on the right and bottom edges, so those fall through
			// to None.
			if (bounds.ContainsExclusive(point))
			{
				var borderThickness = BorderThickness;  // Usually this is zero since the style border is around the window

				const double frameSize = 5;
				const double cornerSize = 4;

				// Each edge band is at least 5 units, or the border thickness when wider.
				var resizeThickness = new Thickness(
					Math.Max(frameSize, borderThickness.Left),
					Math.Max(frameSize, borderThickness.Top),
					Math.Max(frameSize, borderThickness.Right),
					Math.Max(frameSize, borderThickness.Bottom)
				);

				// Points inside the inner rectangle are content and fall through to None.
				if ((point.X < (bounds.Left + resizeThickness.Left)) || (point.X >= (bounds.Right - resizeThickness.Right)) || (point.Y < (bounds.Top + resizeThickness.Top)) || (point.Y >= (bounds.Bottom - resizeThickness.Bottom)))
				{
					// Corners reach 4 units further along each edge than the band itself. Example:
					// with 5-unit bands, a left-edge point with Y below 9 resizes top-left.
					if ((point.X >= bounds.Left) && (point.X < bounds.Left + resizeThickness.Left))
					{
						// Left region
						if ((point.Y >= bounds.Top) && (point.Y < bounds.Top + resizeThickness.Top + cornerSize))
							return ResizeOperation.ResizeTopLeft;
						else if ((point.Y >= (bounds.Bottom - resizeThickness.Bottom - cornerSize)) && (point.Y < bounds.Bottom))
							return ResizeOperation.ResizeBottomLeft;
						return ResizeOperation.ResizeLeft;
					}
					else if ((point.X < bounds.Right) && (point.X >= bounds.Right - resizeThickness.Right))
					{
						// Right region
						if ((point.Y >= bounds.Top) && (point.Y < bounds.Top + resizeThickness.Top + cornerSize))
							return ResizeOperation.ResizeTopRight;
						else if ((point.Y >= bounds.Bottom - resizeThickness.Bottom - cornerSize) && (point.Y < bounds.Bottom))
							return ResizeOperation.ResizeBottomRight;
						return ResizeOperation.ResizeRight;
					}
					else if ((point.Y >= bounds.Top) && (point.Y < bounds.Top + resizeThickness.Top))
					{
						// Middle region--top
						if ((point.X >= bounds.Left) && (point.X < bounds.Left + resizeThickness.Left + cornerSize))
							return ResizeOperation.ResizeTopLeft;
						else if ((point.X >= (bounds.Right - resizeThickness.Right - cornerSize)) && (point.X < bounds.Right))
							return ResizeOperation.ResizeTopRight;
						return ResizeOperation.ResizeTop;
					}
					else if ((point.Y >= (bounds.Bottom - resizeThickness.Bottom)) && (point.Y < bounds.Bottom))
					{
						// Middle region--bottom
						if ((point.X >= bounds.Left) && (point.X < bounds.Left + resizeThickness.Left + cornerSize))
							return ResizeOperation.ResizeBottomLeft;
						else if ((point.X >= (bounds.Right - resizeThickness.Right - cornerSize)) && (point.X < bounds.Right))
							return ResizeOperation.ResizeBottomRight;
						return ResizeOperation.ResizeBottom;
					}
				}
			}
		}

		return ResizeOperation.None;
	}

	/// <summary>
	/// Gets or sets an icon to display in the title bar.
	/// </summary>
	[DependsOn("IconTemplate")]
	public object? Icon
	{
		get => GetValue(IconProperty);
		set => SetValue(IconProperty, value);
	}

	/// <summary>
	/// Gets or sets the <see cref="IDataTemplate"/> for the icon display in the title bar.
	/// </summary>
	public IDataTemplate? IconTemplate
	{
		get => GetValue(IconTemplateProperty);
		set => SetValue(IconTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets the inner border brush of this <see cref="WindowControl"/> instance.
	/// </summary>
	public IBrush? InnerBorderBrush
	{
		get => GetValue(InnerBorderBrushProperty);
		set => SetValue(InnerBorderBrushProperty, value);
	}

	/// <summary>
	/// Gets a value indicating if the window is active.
	/// </summary>
	public bool IsActive
	{
		get => GetValue(IsActiveProperty);
		protected set => SetValue(IsActiveProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the close button is allowed.
	/// </summary>
	public bool IsCloseButtonAllowed
	{
		get => GetValue(IsCloseButtonAllowedProperty);
		set => SetValue(IsCloseButtonAllowedProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the title bar icon is visible.
	/// </summary>
	/// <value>
	/// <see langword="true" /> if the title bar icon is allowed; otherwise, <see langword="false" />.
	/// The default value is <see langword="null" /> which means the icon is visibility is automatically determined.
	/// </value>
	public bool? IsIconVisible
	{
		get => GetValue(IsIconVisibleProperty);
		set => SetValue(IsIconVisibleProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the maximize button is allowed.
	/// </summary>
	public bool IsMaximizeButtonAllowed
	{
		get => GetValue(IsMaximizeButtonAllowedProperty);
		set => SetValue(IsMaximizeButtonAllowedProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the thin frame when maximized is visible.
	/// </summary>
	public bool IsMaximizedFrameVisible
	{
		get => GetValue(IsMaximizedFrameVisibleProperty);
		set => SetValue(IsMaximizedFrameVisibleProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the minimize button is allowed.
	/// </summary>
	public bool IsMinimizeButtonAllowed
	{
		get => GetValue(IsMinimizeButtonAllowedProperty);
		set => SetValue(IsMinimizeButtonAllowedProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the restore button is allowed.
	/// </summary>
	public bool IsRestoreButtonAllowed
	{
		get => GetValue(IsRestoreButtonAllowedProperty);
		set => SetValue(IsRestoreButtonAllowedProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether the shadow effect is enabled.
	/// </summary>
	/// <value>
	/// <see langword="true" /> if the shadow effect is enabled; otherwise, <see langword="false" />.
	/// </value>
	public bool IsShadowEnabled
	{
		get => GetValue(IsShadowEnabledProperty);
		set => SetValue(IsShadowEnabledProperty, value);
	}

	/// <summary>
	/// Gets or sets the layout bounds of the window.
	/// This is a convenience property that is equivalent to getting or setting the following properties:
	///   Left
	///   Top
	///   Width
	///   Height
	/// </summary>
	public Rect LayoutBounds
	{
		// An unset (NaN) Width or Height reads back as the rendered size, so the result is always
		// a usable rectangle.
		get => new(Left, Top, double.IsNaN(Width) ? Bounds.Width : Width, double.IsNaN(Height) ? Bounds.Height : Height);
		set
		{
			// Force trigger setters for positions despite NaN
			if (Left != value.X) Left = value.X;
			if (Top != value.Y) Top = value.Y;

			// Do not force trigger setters for dimensions when it was NaN
			if (Width != value.Width) Width = value.Width;
			if (Height != value.Height) Height = value.Height;
		}
	}

	/// <summary>
	/// Gets or sets the left coordinate of the window.
	/// </summary>
	/// <value>The left.</value>
	public double Left
	{
		get => GetValue(LeftProperty);
		set => SetValue(LeftProperty, value);
	}

	/// <summary>
	/// Gets the command that maximizes the window.
	/// </summary>
	/// <value>A command that may be invoked or observed.</value>
	/// <remarks>Use Binding on TitleBar.MaximizeCommand property to control this.</remarks>
	public ICommand? MaximizeCommand => TitleBar?.MaximizeCommand;

	/// <summary>
	/// Gets the command that minimizes the window.
	/// </summary>
	/// <value>A command that may be invoked or observed.</value>
	/// <remarks>Use Binding on TitleBar.MinimizeCommand property to control this.</remarks>
	public ICommand? MinimizeCommand => TitleBar?.MinimizeCommand;

	/// <summary>
	/// Gets or sets the fixed width that should be used when minimized.
	/// </summary>
	/// <value>The minimized width.</value>
	public static double MinimizedWidth
	{
		get => minimizedWidth;
		set => minimizedWidth = value;
	}

	/// <inheritdoc />
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
	{
		base.OnApplyTemplate(e);
		TitleBar = e.NameScope.Find<ChromedTitleBar>("PART_TitleBar");
	}

	/// <inheritdoc/>
	protected override AutomationPeer OnCreateAutomationPeer()
	{
		return new Automation.Peers.WindowControlAutomationPeer(this);
	}

	/// <inheritdoc/>
	protected override void OnGotFocus(FocusChangedEventArgs e)
	{
		base.OnGotFocus(e);

		// Activate check includes any child control having focus
		IsActive = IsKeyboardFocusWithin;
	}

	/// <inheritdoc/>
	protected override async void OnLostFocus(FocusChangedEventArgs e)
	{
		base.OnLostFocus(e);

		// Postpone checking if our child control losing focus actually means the window has lost focus
		if (!this.IsKeyboardFocusWithin)
		{
			try
			{
				// A true result means a popup inside this window holds focus; activity is
				// re-evaluated when it closes.
				if (await this.WaitForFocusReadyAsync())
					return;
			}
			catch (TaskCanceledException)
			{
				// Ignore these
			}
		}

		// Activate check includes any child control having focus
		IsActive = IsKeyboardFocusWithin;
	}

	/// <inheritdoc/>
	protected override void OnPointerMoved(PointerEventArgs e)
	{
		var point = e.GetPosition(this);
		var operation = HitTestResizeOperation(point);

		Cursor = new Cursor(operation switch
		{
			ResizeOperation.ResizeLeft or ResizeOperation.ResizeRight => StandardCursorType.SizeWestEast,
			ResizeOperation.ResizeTop or ResizeOperation.ResizeBottom => StandardCursorType.SizeNorthSouth,
			ResizeOperation.ResizeTopLeft => StandardCursorType.TopLeftCorner,
			ResizeOperation.ResizeTopRight => StandardCursorType.TopRightCorner,
			ResizeOperation.ResizeBottomRight => StandardCursorType.BottomRightCorner,
			ResizeOperation.ResizeBottomLeft => StandardCursorType.BottomLeftCorner,
			_ => StandardCursorType.Arrow
		});

		if (isDragMoving)
			doDragMove(e);
		else if (resizeOperation != ResizeOperation.None)
			doDragResize(e);

		base.OnPointerMoved(e);
	}

	/// <inheritdoc/>
	protected override void OnPointerPressed(PointerPressedEventArgs e)
	{
		// If a child control did not handle the input event, let's use this event for drag
		var point = e.GetPosition(this);
		var operation = HitTestResizeOperation(point);

		if (operation != ResizeOperation.None)
			StartDragResize(e, operation);
		else if (!IsActive)
			Activate();

		// Force handling setting to prevent window frame from getting input during window resize
		e.Handled = true;

		base.OnPointerPressed(e);
	}

	/// <inheritdoc/>
	protected override void OnPointerReleased(PointerReleasedEventArgs e)
	{
		releaseCapture();
		base.OnPointerReleased(e);
	}

	/// <summary>
	/// Gets the command that restores the window from its maximized or minimized state.
	/// </summary>
	/// <value>A command that may be invoked or observed.</value>
	/// <remarks>Use Binding on TitleBar.RestoreCommand property to control this.</remarks>
	public ICommand? RestoreCommand => TitleBar?.RestoreCommand;

	/// <summary>
	/// Gets or sets the bounds to use when restoring the window.
	/// </summary>
	public Rect RestoredBounds
	{
		get => GetValue(RestoredBoundsProperty);
		set => SetValue(RestoredBoundsProperty, value);
	}

	/// <summary>
	/// Gets or sets the color of the shadow.
	/// </summary>
	/// <value>
	/// The color of the shadow.
	/// </value>
	public Color ShadowColor
	{
		get => GetValue(ShadowColorProperty);
		set => SetValue(ShadowColorProperty, value);
	}

	/// <summary>
	/// Gets or sets the opacity of the shadow.
	/// </summary>
	/// <value>
	/// A double value between 0.0 (transparent) and 1.0 (opaque).
	/// </value>
	public double ShadowOpacity
	{
		get => GetValue(ShadowOpacityProperty);
		set => SetValue(ShadowOpacityProperty, value);
	}

	/// <summary>
	/// Gets or sets a value that indicates whether to drag move in <see cref="OnPointerPressed"/> instead of resize.
	/// </summary>
	protected virtual bool ShouldDragMoveWithExternalLogic(PointerPressedEventArgs e) => false;

	/// <summary>
	/// Show the window.
	/// </summary>
	public void Show()
	{
		// An already visible window raises no second Opened event.
		if (IsVisible)
			return;

		IsVisible = true;
		this.OnOpened();
	}

	/// <summary>
	/// Gets the template settings.
	/// </summary>
	public WindowControlTemplateSettings TemplateSettings => templateSettings;

	/// <summary>
	/// Gets the title.
	/// </summary>
	/// <value>The title.</value>
	public string? Title
	{
		get => GetValue(TitleProperty);
		set => SetValue(TitleProperty, value);
	}

	/// <summary>
	/// Gets or sets the theme to use with the built-in title bar.
	/// </summary>
	public ControlTheme? TitleBarTheme
	{
		get => GetValue(TitleBarThemeProperty);
		set => SetValue(TitleBarThemeProperty, value);
	}

	/// <summary>
	/// Toggles between <see cref="global::Avalonia.Controls.WindowState.Normal"/> and <see cref="global::Avalonia.Controls.WindowState.Maximized"/> states.
	/// </summary>
	public void ToggleWindowState()
	{
		// Uses the title bar's command when one exists so its own logic applies; otherwise sets
		// the state directly without overwriting a binding.
		var newWindowState = WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal;
		if (newWindowState == WindowState.Maximized && MaximizeCommand is { } maximizeCommand)
			maximizeCommand.Execute(null);
		else if (newWindowState == WindowState.Normal && RestoreCommand is { } restoreCommand)
			restoreCommand.Execute(null);
		else
			SetCurrentValue(WindowStateProperty, newWindowState);
	}

	/// <summary>
	/// Gets or sets the top coordinate of the window.
	/// </summary>
	/// <value>The top.</value>
	public double Top
	{
		get => GetValue(TopProperty);
		set => SetValue(TopProperty, value);
	}

	/// <summary>
	/// Gets or sets the window state.
	/// </summary>
	/// <value>The window state.</value>
	public WindowState WindowState
	{
		get => GetValue(WindowStateProperty);
		set => SetValue(WindowStateProperty, value);
	}

	/// <summary>
	/// Raises the <see cref="Activated"/> event.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnActivated(RoutedEventArgs e)
	{
	}

	/// <summary>
	/// Raises the <see cref="Closed"/> event.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnClosed(RoutedEventArgs e)
	{
	}

	/// <summary>
	/// Raises the <see cref="Closing"/> event.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnClosing(CancelRoutedEventArgs e)
	{
	}

	/// <summary>
	/// Raises the <see cref="Deactivated"/> event.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnDeactivated(RoutedEventArgs e)
	{
	}

	/// <summary>
	/// Raises the <see cref="DragMoved"/> event.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnDragMoved(RoutedEventArgs e)
	{
	}

	/// <summary>
	/// Raises the <see cref="DragMoving"/> event.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnDragMoving(CancelRoutedEventArgs e)
	{
	}

	/// <summary>
	/// Raises the <see cref="DragResized"/> event.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnDragResized(RoutedEventArgs e)
	{
	}

	/// <summary>
	/// Raises the <see cref="DragResizing"/> event.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnDragResizing(CancelRoutedEventArgs e)
	{
	}

	/// <summary>
	/// Raises the <see cref="LocationChanged"/> event.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnLocationChanged(RoutedEventArgs e)
	{
	}

	/// <summary>
	/// Raises the <see cref="Opened"/> event.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnOpened(RoutedEventArgs e)
	{
	}

	/// <summary>
	/// Raises the <see cref="StateChanged"/> event.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnStateChanged(RoutedEventArgs e)
	{
	}

	/// <summary>
	/// Raises the <see cref="TitleBarDoubleTapped"/> event.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnTitleBarDoubleTapped(RoutedEventArgs e)
	{
	}

	/// <summary>
	/// Raises the <see cref="TitleBarMenuOpening"/> event.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnTitleBarMenuOpening(MenuEventArgs e)
	{
	}

	private void OnActivated()
	{
		var routedEventArgs = new RoutedEventArgs { RoutedEvent = ActivatedEvent, Source = this };
		this.OnActivated(routedEventArgs);
		RaiseEvent(routedEventArgs);
	}

	private void OnClosed()
	{
		var routedEventArgs = new RoutedEventArgs { RoutedEvent = ClosedEvent, Source = this };
		this.OnClosed(routedEventArgs);
		RaiseEvent(routedEventArgs);
	}

	/// <summary>
	/// Returns true when a handler or override cancelled the close.
	/// </summary>
	private bool OnClosing()
	{
		var routedEventArgs = new CancelRoutedEventArgs { RoutedEvent = ClosingEvent, Source = this };
		this.OnClosing(routedEventArgs);
		RaiseEvent(routedEventArgs);
		return routedEventArgs.Cancel;
	}

	private void OnDeactivated()
	{
		var routedEventArgs = new RoutedEventArgs { RoutedEvent = DeactivatedEvent, Source = this };
		this.OnDeactivated(routedEventArgs);
		RaiseEvent(routedEventArgs);
	}

	private void OnDragMoved()
	{
		var routedEventArgs = new RoutedEventArgs { RoutedEvent = DragMovedEvent, Source = this };
		this.OnDragMoved(routedEventArgs);
		RaiseEvent(routedEventArgs);
	}

	private bool OnDragMoving()
	{
		var routedEventArgs = new CancelRoutedEventArgs { RoutedEvent = DragMovingEvent, Source = this };
		this.OnDragMoving(routedEventArgs);
		RaiseEvent(routedEventArgs);
		return routedEventArgs.Cancel;
	}

	private void OnDragResized()
	{
		var routedEventArgs = new RoutedEventArgs { RoutedEvent = DragResizedEvent, Source = this };
		this.OnDragResized(routedEventArgs);
		RaiseEvent(routedEventArgs);
	}

	private bool OnDragResizing()
	{
		var routedEventArgs = new CancelRoutedEventArgs { RoutedEvent = DragResizingEvent, Source = this };
		this.OnDragResizing(routedEventArgs);
		RaiseEvent(routedEventArgs);
		return routedEventArgs.Cancel;
	}

	private void OnLocationChanged()
	{
		var routedEventArgs = new RoutedEventArgs { RoutedEvent = LocationChangedEvent, Source = this };
		this.OnLocationChanged(routedEventArgs);
		RaiseEvent(routedEventArgs);
	}

	private void OnOpened()
	{
		var routedEventArgs = new RoutedEventArgs { RoutedEvent = OpenedEvent, Source = this };
		this.OnOpened(routedEventArgs);
		RaiseEvent(routedEventArgs);
	}

	private void OnStateChanged()
	{
		var routedEventArgs = new RoutedEventArgs { RoutedEvent = StateChangedEvent, Source = this };
		this.OnStateChanged(routedEventArgs);
		RaiseEvent(routedEventArgs);
	}

	private void OnTitleBarDoubleTapped()
	{
		var routedEventArgs = new RoutedEventArgs { RoutedEvent = TitleBarDoubleTappedEvent, Source = this };
		this.OnTitleBarDoubleTapped(routedEventArgs);
		RaiseEvent(routedEventArgs);
	}

	private void RaiseTitleBarMenuOpening(MenuEventArgs e)
	{
		// Caller-supplied event and source are kept; only missing ones are filled in.
		if (e.RoutedEvent == null)
			e.RoutedEvent = TitleBarMenuOpeningEvent;
		if (e.Source == null)
			e.Source = this;
		this.OnTitleBarMenuOpening(e);
		RaiseEvent(e);
	}

	/// <summary>
	/// Starts a drag move of the window using the specified event args as input.
	/// </summary>
	/// <param name="sourceEventArgs">The source event args.</param>
	/// <remarks>
	/// This method is called internally when the title bar is pressed.
	/// </remarks>
	/// <exception cref="System.ArgumentNullException">sourceEventArgs != null</exception>
	internal void StartDragMove(PointerPressedEventArgs sourceEventArgs)
	{
		// Order matters: external logic may take over first, then DragMoving may cancel before
		// capture; a cancelled drag leaves the event unhandled and no capture taken.
		ArgumentNullException.ThrowIfNull(sourceEventArgs, nameof(sourceEventArgs));

		if (ShouldDragMoveWithExternalLogic(sourceEventArgs))
			return;

		if (this.OnDragMoving())
			return;  // Drag operation was canceled by caller or style

		// Must be handled to prevent child controls from getting input during the window drag move
		sourceEventArgs.Handled = true;

		// Trap input events anywhere while dragging
		pointer = sourceEventArgs.Pointer;
		pointer.Capture(this);

		// The start position and size are the baseline for every later move; a NaN Width or Height
		// falls back to the rendered size.
		startDragBoundsPoint = new Point(Left, Top);
		startPointerScreenPoint = GetPointerLocationRelativeToParent(sourceEventArgs, false);
		startDragBounds = new Size(double.IsNaN(Width) ? Bounds.Width : Width, double.IsNaN(Height) ? Bounds.Height : Height);

		// Begin the drag move
		isDragMoving = true;
	}

	/// <summary>
	/// Starts a drag resize of the window using the specified event args as input.
	/// </summary>
	/// <param name="sourceEventArgs">The source event args.</param>
	/// <param name="resizeOperation">The resize operation.</param>
	/// <exception cref="System.ArgumentNullException">sourceEventArgs != null</exception>
	internal void StartDragResize(PointerPressedEventArgs sourceEventArgs, ResizeOperation resizeOperation)
	{
		ArgumentNullException.ThrowIfNull(sourceEventArgs, nameof(sourceEventArgs));

		// Same as a move, but the resize operation is recorded last, because OnPointerMoved starts
		// resizing as soon as it is not None.
		if (this.OnDragResizing())
			return;  // Drag operation was canceled by caller or style

		// Must be handled to prevent child controls from getting input during the window drag resize
		sourceEventArgs.Handled = true;

		// Trap input events anywhere while dragging
		pointer = sourceEventArgs.Pointer;
		pointer.Capture(this);

		// Clamping in resize mode lets the pointer pass the right, bottom and left edges.
		startPointerScreenPoint = GetPointerLocationRelativeToParent(sourceEventArgs, true);
		startDragBounds = new Size(double.IsNaN(Width) ? Bounds.Width : Width, double.IsNaN(Height) ? Bounds.Height : Height);

		// Begin the drag resize
		isDragResizing = true;
		this.resizeOperation = resizeOperation;
	}

	/// <summary>
	/// Ends any move or resize. Returns at once if none is in progress, so a plain release does not
	/// overwrite RestoredBounds.
	/// </summary>
	private void releaseCapture()
	{
		if (!isDragMoving && (resizeOperation == ResizeOperation.None))
			return;

		// Stores the raw Width and Height rather than the measured size, so an unset (NaN)
		// dimension remains auto-sized on restore.
		if (WindowState == WindowState.Normal)
		{
			var restoredSize = LayoutBounds;
			restoredSize = restoredSize.WithWidth(Width);
			RestoredBounds = restoredSize.WithHeight(Height);
		}

		// Notify that we finished dragging the window
		if (isDragMoving)
			this.OnDragMoved();
		if (isDragResizing)
			this.OnDragResized();

		// Flags are cleared after the completion events so handlers can still see the drag as in
		// progress.
		isDragMoving = false;
		isDragResizing = false;
		resizeOperation = ResizeOperation.None;

		// Capture is released last, after state is reset, so a release event routed here cannot
		// restart the drag.
		pointer?.Capture(null);
		pointer = null;
	}

	/// <summary>
	/// Switching title bars moves the event handlers and close-command binding, so the old bar
	/// keeps no reference to this control.
	/// </summary>
	private ChromedTitleBar? TitleBar
	{
		get => titleBar;
		set
		{
			if (titleBar == value)
				return;

			// Undo old events and bindings
			if (titleBar != null)
			{
				titleBar.DoubleTapped -= onTitleBarDoubleTapped;
				titleBar.MenuOpening -= onTitleBarMenuOpening;
				titleBar.PointerPressed -= onTitleBarPointerPressed;
				titleBar.ClearValue(ChromedTitleBar.CloseCommandProperty);
			}

			titleBar = value;

			// Add new events and bindings
			if (titleBar != null)
			{
				titleBar.DoubleTapped += onTitleBarDoubleTapped;
				titleBar.MenuOpening += onTitleBarMenuOpening;
				titleBar.PointerPressed += onTitleBarPointerPressed;
				titleBar.BindToProperty(ChromedTitleBar.CloseCommandProperty, this, CloseCommandProperty, BindingMode.OneWay);
			}
		}
	}

	/// <summary>
	/// Each inner corner is the outer radius minus the thicker of its two borders, never below
	/// zero. Example: radius 8 with borders 1 and 2 gives 6.
	/// </summary>
	private void UpdateTemplateSettings()
	{
		var cornerRadius = CornerRadius;
		var borderThickness = BorderThickness;

		// With no radius or no border the inner corners are square.
		if ((cornerRadius.IsZero()) || (borderThickness.IsZero()))
		{
			TemplateSettings.InnerCornerRadius = new(0);
		}
		else
		{
			var innerCornerTopLeft = (cornerRadius.TopLeft - Math.Max(borderThickness.Top, borderThickness.Left)).ClampToNonnegative();
			var innerCornerTopRight = (cornerRadius.TopRight - Math.Max(borderThickness.Top, borderThickness.Right)).ClampToNonnegative();
			var innerCornerBottomRight = (cornerRadius.BottomRight - Math.Max(borderThickness.Bottom, borderThickness.Right)).ClampToNonnegative();
			var innerCornerBottomLeft = (cornerRadius.BottomLeft - Math.Max(borderThickness.Bottom, borderThickness.Left)).ClampToNonnegative();

			TemplateSettings.InnerCornerRadius = new(innerCornerTopLeft, innerCornerTopRight, innerCornerBottomRight, innerCornerBottomLeft);
		}
	}

	private void UpdateCommonStates()
	{
		var newState = WindowState;
		PseudoClasses.Set(":minimized", newState == WindowState.Minimized);
		PseudoClasses.Set(":maximized", newState == WindowState.Maximized);
		PseudoClasses.Set(":normal", newState == WindowState.Normal);

		PseudoClasses.Set(":active", IsActive);
	}

	/// <summary>
	/// Returns the pointer position in the parent's coordinates, clamped to the parent. Returns the
	/// default point when no parent panel is found, so drag math then works from the origin.
	/// </summary>
	private Point GetPointerLocationRelativeToParent(PointerEventArgs sourceEventArgs, bool isResizing)
	{
		using (logger?.BeginScope())
		{
			ArgumentNullException.ThrowIfNull(sourceEventArgs, nameof(sourceEventArgs));

			var parentVisual = GetParentElementForRelativePointerLocation();
			if (parentVisual is null)
				return default;

			var point = sourceEventArgs.GetPosition(parentVisual);
			var parentBounds = new Rect(new Point(), parentVisual.Bounds.Size);

			// Exclude the scroll bar area of a scroll viewer
			if (parentVisual is ScrollViewer scrollViewer)
			{
				double scrollBarSize;
				// Resizing reserves a fixed 3-unit strip; moving reserves the theme's scroll bar
				// thickness when that resource is a double, else nothing.
				if (isResizing)
				{
					scrollBarSize = 3;
				}
				else
				{
					scrollBarSize = 0;
					if (this.TryFindResource(ThemeResourceKind.ScrollBarThickness.ToResourceKey(), out var resource) && resource is double thickness)
						scrollBarSize = thickness;
				}

				// Each enabled scroll bar direction shrinks the usable width or height, so the
				// window is not dragged beneath it.
				if (scrollViewer.HorizontalScrollBarVisibility != ScrollBarVisibility.Disabled)
					parentBounds = parentBounds.WithWidth(parentBounds.Width - scrollBarSize);
				if (scrollViewer.VerticalScrollBarVisibility != ScrollBarVisibility.Disabled)
					parentBounds = parentBounds.WithHeight(parentBounds.Height - scrollBarSize);
			}

			var originalPoint = point;

			// Keep the pointer location within the parent
			if (parentBounds.Width > 0 && parentBounds.Height > 0)
			{
				// The right and bottom limits use minus one so the point stays strictly inside the
				// half-open bounds. For resizing only the top limit applies, letting resize grow
				// past right, bottom and left; the top clamp applies in both modes so the title
				// bar never goes above the parent.
				if (!isResizing && point.X >= parentBounds.Right)
					point = point.WithX(parentBounds.Right - 1);
				if (!isResizing && point.X < parentBounds.Left)
					point = point.WithX(parentBounds.Left);
				if (!isResizing && point.Y >= parentBounds.Bottom)
					point = point.WithY(parentBounds.Bottom - 1);
				if (point.Y < parentBounds.Top)
					point = point.WithY(parentBounds.Top);
			}

			logger?.DebugIf(originalPoint != point, () => $"Pointer location restricted from {originalPoint} to {point}");

			return point;
		}
	}

	private bool canExecuteCloseCommand(object? parameter) => CanClose;

	private void executeCloseCommand(object? parameter)
	{
		if (CanClose)
			Close();
	}

	private void queryCommands() => closeCommand?.RaiseCanExecuteChanged();

	private void isActiveChanged()
	{
		UpdateCommonStates();

		if (IsActive)
			this.OnActivated();
		else
			this.OnDeactivated();
	}

	/// <summary>
	/// Moves by the total pointer travel since the press, added to the position captured at press
	/// time. Example: start at (100, 50), pointer from (10, 10) to (40, 25) gives (130, 65).
	/// </summary>
	private void doDragMove(PointerEventArgs e)
	{
		var point = GetPointerLocationRelativeToParent(e, false);
		var delta = point.WithX(point.X - startPointerScreenPoint.X).WithY(point.Y - startPointerScreenPoint.Y);

		// Calculate adjusted bounds including logic like parent dimensions and external restrictions.
		var proposedBounds = new Rect(new(startDragBoundsPoint.X + delta.X, startDragBoundsPoint.Y + delta.Y), startDragBounds);
		var adjustedBounds = GetAdjustedBounds(proposedBounds, ResizeOperation.None);

		// Set the location of the window to restricted position to stay within bounds, else reposition all.
		if (startDragBounds.Equals(adjustedBounds.Size))
		{
			if (Left != adjustedBounds.Left)
				Left = adjustedBounds.Left;

			if (Top != adjustedBounds.Top)
				Top = adjustedBounds.Top;
		}
		else
		{
			LayoutBounds = adjustedBounds;
		}
	}

	/// <summary>
	/// Resizes from the size captured at press time plus the total pointer travel since then, not
	/// per-move deltas, so rounding never accumulates. Left, top and top-left edges subtract the
	/// travel because dragging them outward moves the pointer toward negative coordinates.
	/// </summary>
	private void doDragResize(PointerEventArgs e)
	{
		using var logScope = logger?.BeginScope();

		var point = GetPointerLocationRelativeToParent(e, true);

		var newWidth = startDragBounds.Width;
		var newHeight = startDragBounds.Height;

		switch (resizeOperation)
		{
			case ResizeOperation.ResizeRight:
				newWidth += point.X - startPointerScreenPoint.X;
				break;
			case ResizeOperation.ResizeTop:
				newHeight -= point.Y - startPointerScreenPoint.Y;
				break;
			case ResizeOperation.ResizeTopRight:
				newWidth += point.X - startPointerScreenPoint.X;
				newHeight -= point.Y - startPointerScreenPoint.Y;
				break;
			case ResizeOperation.ResizeTopLeft:
				newWidth -= point.X - startPointerScreenPoint.X;
				newHeight -= point.Y - startPointerScreenPoint.Y;
				break;
			case ResizeOperation.ResizeBottom:
				newHeight += point.Y - startPointerScreenPoint.Y;
				break;
			case ResizeOperation.ResizeBottomRight:
				newWidth += point.X - startPointerScreenPoint.X;
				newHeight += point.Y - startPointerScreenPoint.Y;
				break;
			case ResizeOperation.ResizeBottomLeft:
				newWidth -= point.X - startPointerScreenPoint.X;
				newHeight += point.Y - startPointerScreenPoint.Y;
				break;
			case ResizeOperation.ResizeLeft:
				newWidth -= point.X - startPointerScreenPoint.X;
				break;
		}

		// Calculate adjusted bounds including logic like parent dimensions and external restrictions.
		var proposedBounds = new Rect(Left, Top, newWidth.ClampToRange(MinWidth, MaxWidth), newHeight.ClampToRange(MinHeight, MaxHeight));

		// Deltas are taken against the current layout bounds, not the start bounds, because Left
		// and Top have already moved on earlier pointer moves. Example: start width 300, current
		// width 320 at Left 80, pointer gives 340; deltaWidth is 20 and a left resize sets Left to
		// 60, keeping the right edge at 400.
		var defaultBounds = LayoutBounds;

		var deltaWidth = proposedBounds.Width - defaultBounds.Width;
		var deltaHeight = proposedBounds.Height - defaultBounds.Height;

		// Adjust left and top by the differences when resizing in such a way as to keep opposite edge firmly in place.
		switch (resizeOperation)
		{
			case ResizeOperation.ResizeTop:
			case ResizeOperation.ResizeTopRight:
				proposedBounds = proposedBounds.WithY(proposedBounds.Y - deltaHeight);
				break;
			case ResizeOperation.ResizeTopLeft:
				proposedBounds = proposedBounds.WithX(proposedBounds.X - deltaWidth).WithY(proposedBounds.Y - deltaHeight);
				break;
			case ResizeOperation.ResizeLeft:
			case ResizeOperation.ResizeBottomLeft:
				proposedBounds = proposedBounds.WithX(proposedBounds.X - deltaWidth);
				break;
		}

		// Derived controls may further restrict position or size here; whatever they return is
		// applied as is.
		var adjustedBounds = GetAdjustedBounds(proposedBounds, resizeOperation);

		logger?.DebugIf(adjustedBounds != proposedBounds, () => $"GetAdjustedBounds restricted bounds from {proposedBounds} to {adjustedBounds}");

		LayoutBounds = adjustedBounds;
	}

	/// <summary>
	/// Returns true, and subscribes to Closed, only when the focused element sits inside an open
	/// popup that is a logical descendant of this control.
	/// </summary>
	private async Task<bool> WaitForFocusReadyAsync()
	{
		try
		{
			// Find whatever visual thing has the current focus
			var focusedIInput = await TopLevelExtensions.GetFocusedElementAsync(TopLevel.GetTopLevel(this));

			if (focusedIInput is ILogical focusedILogical)
			{
				// Find the popup if there is one
				var darkeningPopup = focusedILogical.FindLogicalAncestorOfType<Popup>();

				// If an open popup within this window has focus, wait for it to close
				if (darkeningPopup != null && darkeningPopup.IsOpen && this.IsLogicalAncestorOf(darkeningPopup))
				{
					popup = darkeningPopup;
					popup.Closed += onPopupClosed;
					return true;
				}
			}
		}
		catch (TaskCanceledException)
		{
			// Ignore these
		}
		return false;
	}

	// Event handler for Popup Closed
	private async void onPopupClosed(object? sender, EventArgs args)
	{
		if (sender is Popup popup)
			popup.Closed -= onPopupClosed;
		this.popup = null;

		// Now let's see who really has focus
		if (!(await this.WaitForFocusReadyAsync()))
		{
			// Update the Active state just in case the popup had mouse capture
			IsActive = IsKeyboardFocusWithin;
		}
	}

	private void onTitleBarDoubleTapped(object? sender, TappedEventArgs e)
	{
		// A double tap follows a press that may have started a drag, so it is ended first.
		releaseCapture();

		OnTitleBarDoubleTapped();
	}

	/// <summary>
	/// The menu goes out in fresh args raised from this control, and the menu and handled flag are
	/// copied back so the title bar sees handler changes.
	/// </summary>
	private void onTitleBarMenuOpening(object? sender, MenuEventArgs e)
	{
		Activate();

		var newArgs = new MenuEventArgs
		{
			Menu = e.Menu,
			Handled = e.Handled
		};

		RaiseTitleBarMenuOpening(newArgs);

		e.Menu = newArgs.Menu;
		e.Handled = newArgs.Handled;
	}

	private void onTitleBarPointerPressed(object? sender, PointerPressedEventArgs e)
	{
		// Only an unhandled single left click starts a drag; double clicks are left to
		// DoubleTapped.
		if (!e.Handled && e.ClickCount == 1 && e.GetCurrentPoint(sender as Visual).Properties.IsLeftButtonPressed)
		{
			e.Handled = true;

			Activate();

			if (WindowState == WindowState.Normal || WindowState == WindowState.Minimized)
				StartDragMove(e);
		}
	}

	/// <summary>
	/// Saves the normal bounds before leaving Normal, then applies size for the new state, unless a
	/// derived control handles bounds itself.
	/// </summary>
	private void windowStateChanged(AvaloniaPropertyChangedEventArgs e)
	{
		var (oldValue, newValue) = e.GetOldAndNewValue<WindowState>();

		// If we are transitioning from normal state, store the current bounds so they can be restored later
		if (!AreWindowStateBoundsChangedWithExternalLogic)
		{
			// IsInitialized is checked so values set while the control is still being built are
			// not captured as restore bounds.
			if (oldValue == WindowState.Normal && IsInitialized)
			{
				var restoredSize = LayoutBounds;
				restoredSize = restoredSize.WithWidth(Width);
				RestoredBounds = restoredSize.WithHeight(Height);
			}

			// Set appropriate bounds uniformly such that caller gets consistent and uniform behavior
			if (newValue == WindowState.Minimized)
			{
				// Minimized uses the shared fixed width and clears height so the window shrinks to
				// its content height, typically the title bar.
				Width = MinimizedWidth;
				ClearValue(HeightProperty);
			}
			else if (RestoredBounds != default)
			{
				LayoutBounds = RestoredBounds;
			}
		}

		UpdateCommonStates();

		OnStateChanged();

		// This is required to regain focus for keyboard after return from minimized state.
		if (newValue == WindowState.Normal || newValue == WindowState.Maximized)
			Activate();
	}

	/// <summary>
	/// Defines the <see cref="TemplateSettings"/> type.
	/// </summary>
	/// <exclude />
	public class WindowControlTemplateSettings : AvaloniaObject
	{
		/// <summary>
		/// Identifies the <see cref="InnerCornerRadius"/> styled property.
		/// </summary>
		public static readonly StyledProperty<CornerRadius> InnerCornerRadiusProperty =
			AvaloniaProperty.Register<WindowControlTemplateSettings, CornerRadius>(nameof(InnerCornerRadius));
	
		/// <summary>
		/// Gets or sets the inner corner radius.
		/// </summary>
		/// <value>The inner corner radius.</value>
		/// <remarks>This is calculated for the two-border inner frame that gives the title bar and window contents the rounded corner look in the upper corners.</remarks>
		public CornerRadius InnerCornerRadius
		{
			get => GetValue(InnerCornerRadiusProperty);
			set => SetValue(InnerCornerRadiusProperty, value);
		}
	}
}
