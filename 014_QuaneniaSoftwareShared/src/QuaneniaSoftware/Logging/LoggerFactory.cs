namespace QuaneniaSoftware.Logging;

/// <summary>
/// Creates the <see cref="Logger"/> of a type.
/// </summary>
public class LoggerFactory {

	/// <summary>Gets the factory the suite's types log through.</summary>
	public static LoggerFactory DefaultInstance { get; } = new LoggerFactory();

	/// <summary>Creates a logger for the type.</summary>
	public Logger? CreateLogger(Type type) => new Logger(type.FullName ?? type.Name);

	/// <summary>Creates a logger for the type.</summary>
	public Logger? CreateLogger<T>() => this.CreateLogger(typeof(T));
}
