using Avalonia;
using Avalonia.Controls;
using System;
using System.Threading.Tasks;
using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Provides a modal message box that displays a message and provides any combination from a standard set of buttons such as OK, Cancel, Yes, No, and OK.
/// </summary>
public static class MessageBox
{
  /// <summary>
  /// Starts as a no-op so the multicast invoke in Show never meets a null delegate, even when
  /// nothing has been registered.
  /// </summary>
  private static Action<UserPromptBuilder> _globalBuilderConfigure = _ => { };

  /// <summary>
  /// Right margin of 10 keeps wrapped text from touching whatever sits beside the content.
  /// </summary>
  private static TextBlock CreateContent(string messageBoxText) =>
    new TextBlock()
      {
        Text = messageBoxText,
        TextWrapping = TextWrapping.Wrap,
        Margin = new Thickness(0, 0, 10, 0),
      };

  /// <summary>
  /// Registers a global callback that configures all built-in message boxes.
  /// </summary>
  /// <param name="callback">The callback that initializes the builder.</param>
  public static void RegisterGlobalBuilderConfigureCallback(Action<UserPromptBuilder> callback)
    => _globalBuilderConfigure += callback;

  /// <summary>
  /// Displays a message box that has the specified message text, buttons, image, and default result.
  /// </summary>
  /// <param name="messageBoxText">The message to display.</param>
  /// <param name="caption">The title bar caption to display.</param>
  /// <param name="button">One of the <see cref="MessageBoxButtons"/> values that specifies which buttons to display.</param>
  /// <param name="image">One of the <see cref="MessageBoxImage"/> values that specifies which icon to display.</param>
  /// <param name="defaultResult">One of the <see cref="MessageBoxResult"/> values that specifies the default result of the message box.</param>
  /// <param name="configure">An optional callback to configure the builder before it is displayed.</param>
  /// <returns>A task that represents the asynchronous operation that displays the message box.</returns>
  public static Task<MessageBoxResult> Show(
    string? messageBoxText,
    string caption = null!,
    MessageBoxButtons button = MessageBoxButtons.OK,
    MessageBoxImage image = MessageBoxImage.None,
    MessageBoxResult defaultResult = MessageBoxResult.None,
    Action<UserPromptBuilder> configure = null!)
    => Show(null!, messageBoxText, caption, button, image, defaultResult, configure);

  /// <summary>
  /// Displays a message box that has the specified message text, buttons, image, and default result.
  /// </summary>
  /// <param name="owner">The window that owns the message box.</param>
  /// <param name="messageBoxText">The message to display.</param>
  /// <param name="caption">The title bar caption to display.</param>
  /// <param name="button">One of the <see cref="MessageBoxButtons"/> values that specifies which buttons to display.</param>
  /// <param name="image">One of the <see cref="MessageBoxImage"/> values that specifies which icon to display.</param>
  /// <param name="defaultResult">One of the <see cref="MessageBoxResult"/> values that specifies the default result of the message box.</param>
  /// <param name="configure">An optional callback to configure the builder before it is displayed.</param>
  /// <returns>A task that represents the asynchronous operation that displays the message box.</returns>
  public static async Task<MessageBoxResult> Show(
    TopLevel? owner,
    string? messageBoxText,
    string caption = null!,
    MessageBoxButtons button = MessageBoxButtons.OK,
    MessageBoxImage image = MessageBoxImage.None,
    MessageBoxResult defaultResult = MessageBoxResult.None,
    Action<UserPromptBuilder> configure = null!)
  {
    // The global callbacks run first so the per-call configure and the explicit With calls that
    // follow can override anything they set.
    var builder = UserPromptBuilder.Configure();
    _globalBuilderConfigure(builder);

    // The configure callback is only queued with AfterInitialize here, so it runs after the
    // settings below have been applied rather than before them.
    return await builder
      .AfterInitialize(configure)
      .WithOwner(owner)
      .WithTitle(caption)
      .WithStatusIcon(image)
      .WithContent(CreateContent(messageBoxText!))
      .WithStandardButtons(button)
      .WithDefaultResult(defaultResult)
      .WithAutoSize(true, 400d)
      .Show();
  }
}
