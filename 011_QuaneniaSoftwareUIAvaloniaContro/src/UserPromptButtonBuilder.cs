using System;
using System.Collections.Immutable;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;
using QuaneniaSoftware.Logging;

namespace QuaneniaSoftware.UI.Avalonia.Controls
{
	/// <summary>
	/// Builds and configures a <see cref="Button"/> for use with <see cref="UserPromptControl"/>.
	/// </summary>
	public sealed class UserPromptButtonBuilder
	{
		#region Private

		private static readonly Logger? logger = LoggerFactory.DefaultInstance?.CreateLogger<UserPromptButtonBuilder>();

		/// <summary>
		/// Assigned by every Configure overload. The private constructor keeps instances from being
		/// created any other way.
		/// </summary>
		private Func<Button> buttonFactory = null!;
		/// <summary>
		/// Starts as an empty delegate so invoking it does nothing until callbacks are added.
		/// </summary>
		private Action<UserPromptButtonBuilder>? afterBuildCallback = delegate { };
		private Action<UserPromptButtonBuilder>? afterInitializeCallback = delegate { };
		private Func<Button, object?>? contentFactory;

		/// <summary>
		/// Occurs after the button is built.
		/// </summary>
		Action<UserPromptButtonBuilder>? OnAfterBuild
		{
			get { return afterBuildCallback; }
			set { afterBuildCallback = value; }
		}

		/// <summary>
		/// Occurs after initialization.
		/// </summary>
		Action<UserPromptButtonBuilder>? OnAfterInitialize
		{
			get { return afterInitializeCallback; }
			set { afterInitializeCallback = value; }
		}

		/// <summary>
		/// Occurs when creating the content of the button.
		/// </summary>
		Func<Button, object?>? OnContent
		{
			get { return contentFactory; }
			set { contentFactory = value; }
		}

		#endregion

		#region Life cycle

		/// <summary>
		/// Private class constructor.
		/// </summary>
		UserPromptButtonBuilder() : base() { }
		#endregion

		#region Public

		/// <summary>
		/// Returns a new instance of the <see cref="UserPromptButtonBuilder"/> class used to configure a <see cref="Button"/>.
		/// </summary>
		/// <returns>A new instance of the <see cref="UserPromptButtonBuilder"/> class.</returns>
		public static UserPromptButtonBuilder Configure() => UserPromptButtonBuilder.Configure<Button>();

		/// <summary>
		/// Returns a new instance of the <see cref="UserPromptButtonBuilder"/> class used to configure a button of the specified type.
		/// </summary>
		/// <typeparam name="TButton">The type of <see cref="Button"/> to build.</typeparam>
		/// <returns>A new instance of the <see cref="UserPromptButtonBuilder"/> class.</returns>
		public static UserPromptButtonBuilder Configure<TButton>()
			where TButton : Button, new() =>
			new UserPromptButtonBuilder() { buttonFactory = () => Activator.CreateInstance<TButton>() };

		/// <summary>
		/// Returns a new instance of the <see cref="UserPromptButtonBuilder"/> class used to configure a button of the specified type.
		/// </summary>
		/// <typeparam name="TButton">The type of <see cref="Button"/> to build.</typeparam>
		/// <param name="buttonFactory">A factory used to create a button instance.</param>
		/// <returns>A new instance of the <see cref="UserPromptButtonBuilder"/> class.</returns>
		/// <exception cref="ArgumentNullException">Thrown when <paramref name="buttonFactory"/> is <c>null</c>.</exception>
		public static UserPromptButtonBuilder Configure<TButton>(Func<TButton> buttonFactory)
			where TButton : Button =>
			new UserPromptButtonBuilder() { buttonFactory = buttonFactory ?? throw new ArgumentNullException(nameof(buttonFactory)) };

		/// <summary>
		/// Configures the content of the button to use the specified content.
		/// </summary>
		/// <param name="content">The content of the button.</param>
		/// <returns>The current <see cref="UserPromptButtonBuilder"/> instance.</returns>
		public UserPromptButtonBuilder WithContent(object? content) => WithContent(content is null ? null : _ => content);

		/// <summary>
		/// Configures the content of the button to use the specified content.
		/// </summary>
		/// <param name="contentFactory">The factory used to create the content of the button.</param>
		/// <returns>The current <see cref="UserPromptButtonBuilder"/> instance.</returns>
		public UserPromptButtonBuilder WithContent(Func<object?>? contentFactory) => WithContent(contentFactory is null ? null : _ => contentFactory());

		/// <summary>
		/// Configures the content of the button to use the results of the specified factory method for content.
		/// </summary>
		/// <param name="contentFactory">The factory used to create the content of the button.</param>
		/// <returns>The current <see cref="UserPromptButtonBuilder"/> instance.</returns>
		public UserPromptButtonBuilder WithContent(Func<Button, object?>? contentFactory)
		{
			// This replaces any earlier content factory. Passing null clears it, so Build falls
			// back to the button's own content or text derived from Result.
			this.OnContent = contentFactory;
			return this;
		}

		/// <summary>
		/// Configures the button to use a clipboard string that is independent of the visiual content.
		/// </summary>
		/// <param name="text">The text that will be copied to the clipboard.</param>
		/// <returns>The current <see cref="UserPromptButtonBuilder"/> instance.</returns>
		public UserPromptButtonBuilder WithContentClipboardText(string? text)
		{
			// Null means the copy text is derived from string content at build time.
			this.ContentClipboardText = text;
			return this;
		}

		/// <summary>
		/// Configures the button to use the specified classes.
		/// </summary>
		/// <param name="classes">The string of whitespace-delimited class strings.</param>
		/// <returns>The current <see cref="UserPromptButtonBuilder"/> instance.</returns>
		public UserPromptButtonBuilder WithClasses(string? classes)
		{
			this.Classes = classes;
			return this;
		}

		/// <summary>
		/// Configures the button to invoke the specified <see cref="ICommand"/>.
		/// </summary>
		/// <param name="command">The command that will be invoked by the button.</param>
		/// <param name="commandParameter">The optional command parameter.</param>
		/// <returns>The current <see cref="UserPromptButtonBuilder"/> instance.</returns>
		public UserPromptButtonBuilder WithCommand(ICommand? command, object? commandParameter = null)
		{
			this.Command = command;
			this.CommandParameter = commandParameter;
			return this;
		}

		/// <summary>
		/// Configures the button to be bound as a close result.
		/// </summary>
		/// <returns>The current <see cref="UserPromptButtonBuilder"/> instance.</returns>
		public UserPromptButtonBuilder UseAsCloseResult()
		{
			this.IsCancel = true;
			return this;
		}

		/// <summary>
		/// Configures the button to be bound as a default result.
		/// </summary>
		/// <returns>The current <see cref="UserPromptButtonBuilder"/> instance.</returns>
		public UserPromptButtonBuilder UseAsDefaultResult()
		{
			this.IsDefault = true;
			return this;
		}

		/// <summary>
		/// Configures the button to use the specified <see cref="MessageBoxResult"/>.
		/// </summary>
		/// <param name="result">The result that will be returned when the button is clicked.</param>
		/// <returns>The current <see cref="UserPromptButtonBuilder"/> instance.</returns>
		public UserPromptButtonBuilder WithResult(MessageBoxResult result)
		{
			this.Result = result;
			return this;
		}

		/// <summary>
		/// Configures the button to use the specified <see cref="ControlTheme"/>.
		/// </summary>
		/// <param name="theme">The <see cref="ControlTheme"/> to apply to the button.</param>
		/// <returns>The current <see cref="UserPromptButtonBuilder"/> instance.</returns>
		public UserPromptButtonBuilder WithTheme(ControlTheme? theme)
		{
			this.Theme = theme;
			return this;
		}

		/// <summary>
		/// Configures the builder to call the specified callback after building the button.
		/// </summary>
		/// <param name="callback">The callback to call.</param>
		/// <returns>The current <see cref="UserPromptButtonBuilder"/> instance.</returns>
		public UserPromptButtonBuilder AfterBuild(Action<UserPromptButtonBuilder>? callback)
		{
			// Callbacks are combined, not replaced, so repeated calls all run in the order added.
			// A null callback adds nothing.
			this.OnAfterBuild += callback;
			return this;
		}

		/// <summary>
		/// Configures the builder to call the specified callback after initializing properties of the button through the fluent API.
		/// </summary>
		/// <param name="callback">The callback to call.</param>
		/// <returns>The current <see cref="UserPromptButtonBuilder"/> instance.</returns>
		public UserPromptButtonBuilder AfterInitialize(Action<UserPromptButtonBuilder>? callback)
		{
			// Combined in the same way as AfterBuild callbacks.
			this.OnAfterInitialize += callback;
			return this;
		}

		/// <summary>
		/// Builds the <see cref="Button"/> instance configured by the current instance of the builder.
		/// </summary>
		/// <param name="parent">The <see cref="UserPromptBuilder"/> that created this instance of the builder.</param>
		/// <returns>The configured button.</returns>
		public Button Build(UserPromptBuilder parent)
		{
			// The logger is null when no default logger factory exists, in which case no scope is
			// opened.
			using var _ = logger?.BeginScope();

			// Checked before the button is created, so a null parent creates no button and runs no
			// callbacks.
			ArgumentNullException.ThrowIfNull(parent, nameof(parent));

			// Each Build call creates a new button and replaces Instance. Callbacks always see the
			// button from the current call.
			this.Instance = this.buttonFactory();

			// This runs after the button is created but before content is resolved. Content set on
			// Instance by this callback therefore suppresses the text derived from Result.
			this.OnAfterInitialize?.Invoke(this);

			// Determine contents
			var content = this.contentFactory?.Invoke(this.Instance);
			var clipboardText = this.ContentClipboardText;

			var isImplicitContent = false;
			var isImplicitClipboardText = false;
			if (content is null && this.Instance.Content is null)
			{
				// Text is derived from Result only when neither the content factory nor the
				// created button supplies content. A button from a custom factory that already has
				// Content keeps it.
				isImplicitContent = true;
				content = this.Result.ToUIButtonText();
			}

			if (content is string text)
			{
				// Wrapping the text in AccessText makes its underscores act as access keys instead
				// of being shown literally.
				content = new AccessText() { Text = text };

				if (clipboardText is null)
				{
					isImplicitClipboardText = true;
					// Derives copy text from the access-key markup: a single underscore marks the
					// access key and is dropped, while a doubled underscore stands for a literal
					// one. For example, "_Save__As" becomes "Save_As". The doubled pairs are
					// swapped out first so that the single-underscore removal does not eat them.
					clipboardText = text.Replace("__", "<<ESCAPED>>").Replace("_", string.Empty).Replace("<<ESCAPED>>", "_");
				}
			}

			if (content is not null)
			{
				if (isImplicitContent)
					this.Instance.SetValue(ContentControl.ContentProperty, content, BindingPriority.Style);
				else
					this.Instance.Content = content;
			}

			if (clipboardText is not null)
			{
				if (isImplicitClipboardText)
					this.Instance.SetValue(UserPromptControl.ButtonClipboardTextProperty, clipboardText, BindingPriority.Style);
				else
					UserPromptControl.SetButtonClipboardText(this.Instance, clipboardText);
			}

			// A null value leaves the button's own IsCancel untouched. Only UseAsCloseResult sets
			// this, and only to true.
			if (this.IsCancel is not null)
				this.Instance.IsCancel = this.IsCancel.Value;

			// As with IsCancel, null keeps the button's own default.
			if (this.IsDefault is not null)
				this.Instance.IsDefault = this.IsDefault.Value;

			if (this.Command is not null)
			{
				this.Instance.Command = this.Command;
				// The parameter is applied only together with a command. A null parameter leaves
				// the button's existing CommandParameter.
				if (this.CommandParameter is not null)
					this.Instance.CommandParameter = this.CommandParameter;
			}

			// This class is always added, whatever WithClasses held, so styles can target every
			// button by its result. It is the enum name in lower case after "buttonresult-".
			this.Instance.Classes.Add("buttonresult-" + this.Result.ToString().ToLowerInvariant());

			if (!string.IsNullOrWhiteSpace(this.Classes))
				this.Instance.Classes.AddRange(this.Classes.Split(' ', StringSplitOptions.RemoveEmptyEntries));

			// A null theme keeps whatever theme the button already resolves.
			if (this.Theme is not null)
				this.Instance.Theme = this.Theme;

			// This is set last among the properties so the prompt control can read the result from
			// the fully configured button.
			UserPromptControl.SetButtonResult(this.Instance, this.Result);

			// Runs after every property is applied, so callbacks see the final state through
			// Instance.
			this.OnAfterBuild?.Invoke(this);

			return this.Instance;
		}

		/// <summary>
		/// Gets the class string to use with the button.
		/// </summary>
		/// <value>The class string to use with the button.</value>
		public string? Classes { get; private set; }

		/// <summary>
		/// Gets the command used with the button.
		/// </summary>
		/// <value>The <see cref="ICommand"/> used with the button.</value>
		public ICommand? Command { get; private set; }

		/// <summary>
		/// Gets the parameter that will be passed to the <see cref="Command"/>.
		/// </summary>
		/// <value>The parameter that will be passed to the <see cref="Command"/>.</value>
		public object? CommandParameter { get; private set; }

		/// <summary>
		/// Gets a clipboard string that is independent of the visiual content.
		/// </summary>
		/// <value>The clipboard string that is independent of the visiual content.</value>
		public string? ContentClipboardText { get; private set; }

		/// <summary>
		/// Gets a nullable Boolean value indicating whether the button should respond to the Cancel command from the dialog.
		/// </summary>
		/// <value>
		/// A value indicating whether the button should respond to the Cancel command from the dialog.
		/// </value>
		public bool? IsCancel { get; private set; }

		/// <summary>
		/// Gets a nullable Boolean value indicating whether the button should respond to the Default command from the dialog.
		/// </summary>
		/// <value>
		/// A value indicating whether the button should respond to the Default command from the dialog.
		/// </value>
		public bool? IsDefault { get; private set; }

		/// <summary>
		/// Gets the instance of the button that is being built.
		/// </summary>
		/// <value>The instance of the button that is being built.</value>
		public Button? Instance { get; private set; }

		/// <summary>
		/// Gets the <see cref="MessageBoxResult"/> that will be returned when the button is clicked.
		/// </summary>
		/// <value>The <see cref="MessageBoxResult"/> that will be returned when the button is clicked.</value>
		public MessageBoxResult Result { get; private set; }

		/// <summary>
		/// Gets the <see cref="ControlTheme"/> to apply to the button.
		/// </summary>
		/// <value>The <see cref="ControlTheme"/> to apply to the button.</value>
		public ControlTheme? Theme { get; private set; }

		#endregion
	}
}
