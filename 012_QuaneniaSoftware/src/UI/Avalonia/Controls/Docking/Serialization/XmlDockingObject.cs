namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization;

using System;
using System.Xml.Serialization;
using QuaneniaSoftware.UI.Avalonia.Serialization;
using global::Avalonia;

/// <summary>
/// Represents the serializable base for docking-related objects.
/// </summary>
public abstract partial class XmlDockingObject : XmlObjectBase
{
	/// <summary>
	/// Deserializes information into the specified object.
	/// </summary>
	/// <param name="obj">The object to deserialize into.</param>
	/// <see cref="Serialize" />
	internal virtual void Deserialize(AvaloniaObject obj)
	{
		// Overrides check for null before the type test, and DockHost also calls this base method.
		ArgumentNullException.ThrowIfNull(obj);
	}

	/// <summary>
	/// Serializes information from the specified object.
	/// </summary>
	/// <param name="obj">The object to serialize from.</param>
	/// <see cref="Deserialize" />
	internal virtual void Serialize(AvaloniaObject obj)
	{
		// This mirrors Deserialize; the base class stores nothing itself and only rejects a null
		// object.
		ArgumentNullException.ThrowIfNull(obj);
	}
}
