using System.Xml.Serialization;
using QuaneniaSoftware.UI.Avalonia.Serialization;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization;

/// <summary>
/// Represents a serializeable object that corresponds to a <see cref="DockSite"/> control.
/// </summary>
[XmlType("DockSiteLayout")]
public class XmlDockSiteLayout : XmlObjectBase {
    private XmlAutoHideContainers? __AutoHideContainers;
    private XmlObjectBase? __Content;
    /// <summary>
    /// The collections are read-only and created up front, so they are never null and
    /// deserialization fills these same instances instead of replacing them.
    /// </summary>
    private readonly List<XmlDockHost> __DockHosts = new List<XmlDockHost>();
    private readonly List<XmlDocumentWindow> __DocumentWindows = new List<XmlDocumentWindow>();
    private DockSiteSerializationBehavior __SerializationFormat;
    private readonly List<XmlToolWindow> __ToolWindows = new List<XmlToolWindow>();
    /// <summary>
    /// Starts at 1, the value ShouldSerializeVersion treats as the default, so a fresh layout
    /// writes no Version attribute.
    /// </summary>
    private int __Version = 1;

    /// <summary>
    /// Returns a list of serialization information that defines the serializable properties.
    /// </summary>
    /// <returns>A list of serialization properties.</returns>
    public override IEnumerable<IXmlSerializerProperty> GetSerializerProperties() {
        foreach (var property in base.GetSerializerProperties())
            yield return property;

        // AutoHideContainers and Content have no ShouldSerialize predicate, so the serializer
        // decides by itself how a null value is handled.
        yield return new XmlSerializerProperty<XmlDockSiteLayout, XmlAutoHideContainers?>(x => x.AutoHideContainers);
        yield return new XmlSerializerProperty<XmlDockSiteLayout, XmlObjectBase?>(x => x.Content);
        // Empty collections are omitted; on read the list stays empty, so an omitted element and
        // an empty one give the same result.
        yield return new XmlSerializerProperty<XmlDockSiteLayout, List<XmlDockHost>>(x => x.DockHosts, x => x.ShouldSerializeDockHosts());
        yield return new XmlSerializerProperty<XmlDockSiteLayout, List<XmlDocumentWindow>>(x => x.DocumentWindows, x => x.ShouldSerializeDocumentWindows());
        // SerializationFormat is always written, even at its default enum value, so the reader
        // knows how the layout was produced.
        yield return new XmlSerializerProperty<XmlDockSiteLayout, DockSiteSerializationBehavior>(x => x.SerializationFormat);
        yield return new XmlSerializerProperty<XmlDockSiteLayout, List<XmlToolWindow>>(x => x.ToolWindows, x => x.ShouldSerializeToolWindows());
        // The order of these properties is the order the serializer sees them in, after any
        // properties from the base class.
        yield return new XmlSerializerProperty<XmlDockSiteLayout, int>(x => x.Version, x => x.ShouldSerializeVersion());
    }

    /// <summary>
    /// Gets or sets the auto-hide containers that have been persisted.
    /// </summary>
    /// <returns>The auto-hide containers that have been persisted.</returns>
    [XmlElement("AutoHideContainers")]
    public XmlAutoHideContainers? AutoHideContainers {
        get { return this.__AutoHideContainers; }
        set { this.__AutoHideContainers = value; }
    }

    /// <summary>
    /// Gets or sets the optional content that was hosted in the dock site.
    /// </summary>
    /// <returns>The optional content that was hosted in the dock site.</returns>
    [XmlElement("Content")]
    public XmlObjectBase? Content {
        get { return this.__Content; }
        set { this.__Content = value; }
    }

    /// <summary>
    /// Gets the list of persisted dock hosts that were in the dock sites's dock host collection.
    /// </summary>
    /// <returns>The list of persisted dock hosts that were in the dock sites's dock host collection.</returns>
    public List<XmlDockHost> DockHosts {
        get { return this.__DockHosts; }
    }

    /// <summary>
    /// Returns a value indicating whether the <see cref="DockHosts"/> member should be serialized to XML.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the <see cref="DockHosts"/> member should be serialized to XML; otherwise, <c>false</c>.
    /// </returns>
    public virtual bool ShouldSerializeDockHosts() {
        // Count above zero is the only condition; a list with entries is written even if those
        // entries hold only default values.
        return this.DockHosts.Count > 0;
    }

    /// <summary>
    /// Gets the list of document windows that were in the dock site's window collection.
    /// </summary>
    /// <returns>The list of document windows that were in the dock site's window collection.</returns>
    public List<XmlDocumentWindow> DocumentWindows {
        get { return this.__DocumentWindows; }
    }

    /// <summary>
    /// Returns a value indicating whether the <see cref="DocumentWindows"/> member should be serialized to XML.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the <see cref="DocumentWindows"/> member should be serialized to XML; otherwise, <c>false</c>.
    /// </returns>
    public virtual bool ShouldSerializeDocumentWindows() {
        return this.DocumentWindows.Count > 0;
    }

    /// <summary>
    /// Gets or sets the serialization behavior that was used to persist the information.
    /// </summary>
    /// <returns>The serialization behavior that was used to persist the information.</returns>
    [XmlAttribute]
    public DockSiteSerializationBehavior SerializationFormat {
        get { return this.__SerializationFormat; }
        set { this.__SerializationFormat = value; }
    }

    /// <summary>
    /// Gets the list of tool windows that were in the dock site's window collection.
    /// </summary>
    /// <returns>The list of tool windows that were in the dock site's window collection.</returns>
    public List<XmlToolWindow> ToolWindows {
        get { return this.__ToolWindows; }
    }

    /// <summary>
    /// Returns a value indicating whether the <see cref="ToolWindows"/> member should be serialized to XML.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the <see cref="ToolWindows"/> member should be serialized to XML; otherwise, <c>false</c>.
    /// </returns>
    public virtual bool ShouldSerializeToolWindows() {
        return this.ToolWindows.Count > 0;
    }

    /// <summary>
    /// Gets or sets the version of the library that was used to persist the data.
    /// </summary>
    /// <returns>
    /// The version of the library that was used to persist the data.
    /// </returns>
    [XmlAttribute]
    public int Version {
        get { return this.__Version; }
        set { this.__Version = value; }
    }

    /// <summary>
    /// Returns a value indicating whether the <see cref="Version"/> property should be serialized to XML.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the <see cref="Version"/> property should be serialized to XML; otherwise, <c>false</c>.
    /// </returns>
    public virtual bool ShouldSerializeVersion() {
        // Only versions above 1 are written; on read a missing attribute leaves the field at 1, so
        // 1 and absent mean the same. Zero or negative values are never written and read back as
        // 1.
        return this.Version > 1;
    }
}
