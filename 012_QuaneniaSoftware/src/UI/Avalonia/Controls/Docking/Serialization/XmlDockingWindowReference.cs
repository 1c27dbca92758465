using System.Xml.Serialization;
using QuaneniaSoftware.UI.Avalonia.Serialization;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization;

/// <summary>
/// Represents a DockingWindow reference in XML.
/// </summary>
public abstract class XmlDockingWindowReference : XmlDockingObject {
    /// <summary>
    /// Guid.Empty is the "unset" value that ShouldSerializeUniqueId checks for.
    /// </summary>
    private Guid __UniqueId = Guid.Empty;

    /// <summary>
    /// Deserializes the XML object to an Avalonia object.
    /// </summary>
    /// <param name="obj">An Avalonia object that should receive the settings of the XML object.</param>
    internal override void Deserialize(global::Avalonia.AvaloniaObject obj) {
        // A reference only records which window it points to, so it has no Avalonia object of its
        // own to restore; callers must resolve the window by UniqueId instead.
        throw new InvalidOperationException("XmlDockingWindowReference cannot be explicitly deserialized to any object.");
    }

    /// <summary>
    /// Serializes the information from the Avalonia object to the XML object.
    /// </summary>
    /// <param name="obj">The Avalonia object that should be persisted to the XML object.</param>
    internal override void Serialize(global::Avalonia.AvaloniaObject obj) {
        // Null is rejected before the type check so a missing object gives an
        // ArgumentNullException rather than the DockingWindow type message.
        ArgumentNullException.ThrowIfNull(obj, nameof(obj));
        var control = obj as DockingWindow;
        if (control == null)
            throw new ArgumentException("Object must be of type DockingWindow");
        
        // Base state is written first, then the ID; only a DockingWindow gets this far, so the ID
        // always comes from a real window.
        base.Serialize(obj);
        this.UniqueId = control.UniqueId;
    }

    /// <summary>
    /// Returns a list of serialization information that defines the serializable properties.
    /// </summary>
    /// <returns>A list of serialization properties.</returns>
    public override IEnumerable<IXmlSerializerProperty> GetSerializerProperties() {
        foreach (var property in base.GetSerializerProperties())
            yield return property;

        // Guid.Empty is treated as "no ID", so such a reference writes no UniqueId attribute and
        // reads back as Guid.Empty.
        yield return new XmlSerializerProperty<XmlDockingWindowReference, Guid>(x => x.UniqueId, x => x.ShouldSerializeUniqueId());
    }

    /// <summary>
    /// Gets or sets the unique ID of this object.
    /// </summary>
    /// <returns>The unique ID.</returns>
    [XmlAttribute]
    public Guid UniqueId {
        get { return this.__UniqueId; }
        set { this.__UniqueId = value; }
    }

    /// <summary>
    /// Returns a value indicating whether the <see cref="UniqueId"/> property should be serialized to XML.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the <see cref="UniqueId"/> property should be serialized to XML; otherwise, <c>false</c>.
    /// </returns>
    public virtual bool ShouldSerializeUniqueId() {
        // A default Guid means the window never had an ID assigned, so emitting it would add an
        // attribute that carries no identity.
        return this.UniqueId != Guid.Empty;
    }

}
