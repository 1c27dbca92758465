namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents an InputElement that supports key tip behavior.
/// </summary>
[PseudoClasses(PC_ALERT)]
[ToolboxItem(false)]
public class KeyTip : TemplatedControl
{
	/// <summary>
	/// This must match the PseudoClasses attribute on the class so that styles can select :alert.
	/// </summary>
	private const string PC_ALERT = ":alert";

	/// <summary>
	/// Identifies the Text dependency property.
	/// </summary>
	public static readonly StyledProperty<string> TextProperty
		= AvaloniaProperty.Register<KeyTip, string>(nameof(Text), string.Empty);

	private CancellationTokenSource? alertCancellationTokenSource;

	/// <summary>
	/// Gets the text that is displayed for the keytips.
	/// </summary>
	public string Text
	{
		get => GetValue(TextProperty);
		set => SetValue(TextProperty, value);
	}

	/// <inheritdoc />
	public override string ToString()
	{
		return $"{GetType().FullName}[Text='{Text}']";
	}

	/// <summary>
	/// The alert lasts as long as the emphasized-enter animation, so the highlight and its
	/// transition end together.
	/// </summary>
	private static TimeSpan AlertDuration
		=> AnimationSettings.Instance.EmphasizedEnterDuration;

	private void HideAlertFeedback()
	{
		alertCancellationTokenSource?.Cancel();
		PseudoClasses.Set(PC_ALERT, false);
	}

	internal async void ShowAlertFeedback()
	{
		var durationSpan = AlertDuration;

		// If duration is zero, skip everything
		if (durationSpan <= TimeSpan.Zero) return;

		// 1. Enable the alert pseudo-class (activates style animations/transitions)
		PseudoClasses.Set(PC_ALERT, true);

		// 2. Manage the cancellation token (prevent overlap)
		var newCts = new CancellationTokenSource();
		// The swap ensures that only the newest call owns the token. The previous wait is
		// cancelled, so its timer cannot clear an alert that was just restarted.
		var oldCts = Interlocked.Exchange(ref alertCancellationTokenSource, newCts);
		oldCts?.Cancel();

		// 3. Programmatic wait
		if (durationSpan <= TimeSpan.MaxValue)
		{
			var token = newCts.Token;
			// The delay is not given the token. A cancelled wait still completes, and the check
			// afterwards is what suppresses the hide.
			await Task.Delay(durationSpan);

			// 4. Executes only if the "Alert" state wasn't reset prematurely by a new invocation
			if (!token.IsCancellationRequested)
				Dispatcher.UIThread.Post(HideAlertFeedback);
		}
	}
}
