using System.Diagnostics;
using System.Globalization;

namespace QuaneniaSoftware.Logging;

/// <summary>
/// Writes the diagnostic messages of one type to the trace listeners.
/// </summary>
public class Logger {

	private int scopeDepth;

	/// <summary>Initializes a new instance of the <see cref="Logger"/> class for the named category.</summary>
	public Logger(string category) {
		this.Category = category;
	}

	/// <summary>Gets the category, the full name of the type that logs.</summary>
	public string Category { get; }

	/// <summary>Starts a scope that indents the messages written until it is disposed.</summary>
	public IDisposable? BeginScope() {
		Interlocked.Increment(ref this.scopeDepth);
		return new Scope(this);
	}

	/// <summary>Writes a debug message when the condition holds; the message is built only then.</summary>
	public void DebugIf(bool condition, Func<string> message) {
		if (condition)
			this.Write("Debug", message());
	}

	/// <summary>Writes an error message with its exception.</summary>
	public void LogError(Exception exception, string message) => this.Write("Error", $"{message} {exception}");

	/// <summary>Writes a warning message built from a composite format.</summary>
	public void LogWarning(string format, params object?[] args) => this.Write("Warning", string.Format(CultureInfo.InvariantCulture, format, args));

	private void Write(string level, string message) =>
		Trace.WriteLine(new string(' ', 2 * Volatile.Read(ref this.scopeDepth)) + message, $"{level}: {this.Category}");

	private sealed class Scope(Logger owner) : IDisposable {
		private int disposed;

		public void Dispose() {
			if (Interlocked.Exchange(ref this.disposed, 1) == 0)
				Interlocked.Decrement(ref owner.scopeDepth);
		}
	}
}
