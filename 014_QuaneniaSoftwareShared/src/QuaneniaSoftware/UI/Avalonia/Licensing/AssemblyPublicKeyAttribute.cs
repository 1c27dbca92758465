namespace QuaneniaSoftware.UI.Avalonia.Licensing;

/// <summary>
/// Holds the text of an assembly's public key.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly)]
public sealed class AssemblyPublicKeyAttribute : Attribute {

	/// <summary>Initializes a new instance of the <see cref="AssemblyPublicKeyAttribute"/> class.</summary>
	public AssemblyPublicKeyAttribute(string publicKey) {
		this.PublicKey = publicKey;
	}

	/// <summary>Gets the key text.</summary>
	public string PublicKey { get; }
}
