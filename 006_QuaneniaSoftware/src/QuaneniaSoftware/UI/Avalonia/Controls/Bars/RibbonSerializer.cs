using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Serializes and deserializes <see cref="Ribbon"/> layout state to or from XML.
/// </summary>
public class RibbonSerializer {

	/// <summary>
	/// Written as the Version attribute of the Ribbon root; deserialization never reads it back, so
	/// a format change must stay readable by the existing element-name matching.
	/// </summary>
	private const int formatVersion = 1;

	/// <summary>
	/// Creates and returns a standardized <see cref="XmlReader"/> for the specified xml string.
	/// </summary>
	/// <param name="xml">The xml string.</param>
	/// <returns>
	/// An <see cref="XmlReader"/> for loading the specified xml string.
	/// </returns>
	private static XmlReader CreateXmlReader(string xml) {
		return XmlReader.Create(new StringReader(xml), CreateXmlReaderSettings());
	}

	/// <summary>
	/// Creates and returns standardized <see cref="XmlReaderSettings"/>.
	/// </summary>
	/// <returns>
	/// Standardized <see cref="XmlReaderSettings"/>.
	/// </returns>
	private static XmlReaderSettings CreateXmlReaderSettings() {
		// Comments, processing instructions and whitespace are skipped so that Elements() and
		// Value see only the meaningful nodes, including the comment Serialize writes.
		return new XmlReaderSettings {
			CloseInput = true,
			IgnoreComments = true,
			IgnoreProcessingInstructions = true,
			IgnoreWhitespace = true,
		};
	}

	/// <summary>
	/// Creates and returns a standardized <see cref="XmlWriter"/> for the specified <see cref="StringBuilder"/>.
	/// </summary>
	/// <param name="stringBuilder">The target <see cref="StringBuilder"/>.</param>
	/// <returns>
	/// An <see cref="XmlWriter"/> for writing to the specified <see cref="StringBuilder"/>.
	/// </returns>
	private static XmlWriter CreateXmlWriter(StringBuilder stringBuilder) {
		return XmlWriter.Create(stringBuilder, CreateXmlWriterSettings());
	}

	/// <summary>
	/// Creates and returns standardized <see cref="XmlWriterSettings"/>.
	/// </summary>
	/// <returns>
	/// Standardized <see cref="XmlWriterSettings"/>.
	/// </returns>
	private static XmlWriterSettings CreateXmlWriterSettings() {
		// No XML declaration is written, so the returned string starts with the comment and then
		// the Ribbon element.
		return new XmlWriterSettings {
			OmitXmlDeclaration = true,
			Indent = true,
			IndentChars = "\t",
		};
	}

	/// <summary>
	/// Deserializes the specified <see cref="XElement"/> for a ribbon.
	/// </summary>
	/// <param name="element">The ribbon element.</param>
	/// <param name="ribbon">The target <see cref="Ribbon"/>.</param>
	/// <param name="options">The <see cref="RibbonSerializerOptions"/> to use.</param>
	private void DeserializeElement(XElement element, Ribbon ribbon, RibbonSerializerOptions options) {
		// Unknown child elements are ignored, so newer or foreign content does not stop the load;
		// if a name repeats, each copy is applied in document order.
		foreach (var child in element.Elements()) {
			switch (child.Name.LocalName) {
				case "Properties":
					DeserializeProperties(child, ribbon, options);
					break;
				case "QuickAccessToolBarItems":
					DeserializeQuickAccessToolBarItems(child, ribbon, options);
					break;
			}
		}
	}

	/// <summary>
	/// Deserializes the <c>Properties</c> element descendants.
	/// </summary>
	/// <param name="element">The <c>Properties</c> element.</param>
	/// <param name="ribbon">The target <see cref="Ribbon"/>.</param>
	/// <param name="options">The <see cref="RibbonSerializerOptions"/> to use.</param>
	private void DeserializeProperties(XElement element, Ribbon ribbon, RibbonSerializerOptions options) {
		// Each property element is applied as it is read, so the document order decides the order
		// in which ribbon properties are set.
		foreach (var child in element.Elements()) DeserializeSimpleItem(child, ribbon, options);
	}

	/// <summary>
	/// Deserializes a simple item that represents a <see cref="Ribbon"/> property.
	/// </summary>
	/// <param name="element">The element.</param>
	/// <param name="ribbon">The target <see cref="Ribbon"/>.</param>
	/// <param name="options">The <see cref="RibbonSerializerOptions"/> to use.</param>
	private void DeserializeSimpleItem(XElement element, Ribbon ribbon, RibbonSerializerOptions options) {
		// Only leaf elements count as property values; an element with children is skipped instead
		// of having its concatenated text parsed.
		if (!element.HasElements) {
			var name = element.Name.LocalName;
			var value = element.Value;

			this.SetSerializedRibbonProperty(ribbon, name, value, options);
		}
	}

	/// <summary>
	/// Deserializes the <c>QuickAccessToolBarItems</c> element descendants.
	/// </summary>
	/// <param name="element">The <c>QuickAccessToolBarItems</c> element.</param>
	/// <param name="ribbon">The target <see cref="Ribbon"/>.</param>
	/// <param name="options">The <see cref="RibbonSerializerOptions"/> to use.</param>
	private void DeserializeQuickAccessToolBarItems(XElement element, Ribbon ribbon, RibbonSerializerOptions options) {
		// Clearing happens only after the toolbar is known to exist, so a missing toolbar throws
		// without touching state; a cleared toolbar stays cleared if a later key fails to add.
		if (options.HasFlag(RibbonSerializerOptions.QuickAccessToolBarItems)) {
			if (ribbon.QuickAccessToolBar == null) throw new InvalidOperationException("Unable to restore Quick Access ToolBar items because the 'Ribbon.QuickAccessToolBar' is undefined.");
			if (!this.TryClearQuickAccessToolBarItems(ribbon.QuickAccessToolBar)) throw new InvalidOperationException("Unable to restore Quick Access ToolBar items because the current collection of items could not be cleared. Ensure the 'RibbonQuickAccessToolBar.ItemsSource' supports modification and/or remove the 'RibbonSerializerOptions.QuickAccessToolBarItems' option when deserializing.");
			// Keys that are empty, unknown or rejected by TryAddElement are dropped, and
			// UnsupportedItem entries are skipped because only Key elements are read.
			foreach (var child in element.Elements()) DeserializeQuickAccessToolBarItem(child, ribbon);
		}
	}

	/// <summary>
	/// Attempts to add the item with the specified key to the quick access toolbar.
	/// </summary>
	/// <param name="key">The command key.</param>
	/// <param name="ribbon">The target <see cref="Ribbon"/>.</param>
	/// <returns><see langword="true"/> if the operation was successful; otherwise, <see langword="false"/>.</returns>
	private static bool TryAddQuickAccessToolBarItem(string key, Ribbon ribbon) {
		// Adding the element is what actually restores the item; a true result means it was added,
		// not only that the key was recognized.
		return (!string.IsNullOrEmpty(key) && (ribbon.QuickAccessToolBar?.TryAddElement(key) == true));
	}

	/// <summary>
	/// Deserializes an item within the <c>QuickAccessToolBarItems</c> element.
	/// </summary>
	/// <param name="element">The item element.</param>
	/// <param name="ribbon">The target <see cref="Ribbon"/>.</param>
	/// <returns><see langword="true"/> if the operation was successful; otherwise, <see langword="false"/>.</returns>
	private static bool DeserializeQuickAccessToolBarItem(XElement element, Ribbon ribbon) {
		if (element.Name.LocalName == "Key") {
			var key = element.Value;
			// An empty Key element yields false without calling the toolbar.
			if (!string.IsNullOrEmpty(key)) return TryAddQuickAccessToolBarItem(key, ribbon);
		}
		return false;
	}

	/// <summary>
	/// Attempts to clear the specified <see cref="RibbonQuickAccessToolBar"/> items collection.
	/// </summary>
	/// <param name="toolBar">The target <see cref="RibbonQuickAccessToolBar"/>.</param>
	/// <returns><see langword="true"/> if the operation was successful; otherwise, <see langword="false"/>.</returns>
	private bool TryClearQuickAccessToolBarItems(RibbonQuickAccessToolBar toolBar) {
		return toolBar.TryClearItems();
	}

	/// <summary>
	/// Serializes the specified <see cref="IEnumerable{T}"/> of <see cref="KeyValuePair{TKey,TValue}"/> representing
	/// available <see cref="Ribbon"/> properties.
	/// </summary>
	/// <param name="xml">The <see cref="XmlWriter"/> to which the data should be serialized.</param>
	/// <param name="properties">The <see cref="IEnumerable{T}"/> of <see cref="KeyValuePair{TKey,TValue}"/> to serialize.</param>
	private static void SerializeProperties(XmlWriter xml, IEnumerable<KeyValuePair<string, string>>? properties) {
		// A null sequence writes nothing; the Properties element opens lazily, so an empty
		// sequence also writes no element.
		if (properties == null) return;

		var hasProperties = false;
		foreach (var property in properties) {
			if (!hasProperties) {
				xml.WriteStartElement("Properties");
				hasProperties = true;
			}

			SerializeTextElement(xml, property.Key, property.Value);
		}

		if (hasProperties) xml.WriteEndElement();
	}

	/// <summary>
	/// If it has a non empty value, serializes a text element to the specified <see cref="StringBuilder"/>.
	/// </summary>
	/// <param name="xml">The <see cref="XmlWriter"/> to which the data should be serialized.</param>
	/// <param name="name">The name.</param>
	/// <param name="value">The value.</param>
	private static void SerializeTextElement(XmlWriter xml, string name, string value) {
		// Empty values are omitted, so on load the matching property keeps its current value.
		if (!string.IsNullOrEmpty(value)) {
			xml.WriteStartElement(name);
			xml.WriteString(value);
			xml.WriteEndElement();
		}
	}

	/// <summary>
	/// Serializes the ribbon QAT items to the specified <see cref="StringBuilder"/>.
	/// </summary>
	/// <param name="xml">The <see cref="XmlWriter"/> to which the data should be serialized.</param>
	/// <param name="ribbon">The <see cref="Ribbon"/>.</param>
	/// <param name="item">The item to serialize.</param>
	/// <param name="options">The <see cref="RibbonSerializerOptions"/> to use.</param>
	private void SerializeQuickAccessToolBarItems(XmlWriter xml, Ribbon ribbon, object item, RibbonSerializerOptions options) {
		// Items without a key are still recorded as UnsupportedItem so the saved document reflects
		// every slot, though loading never restores them.
		if (item is null) return;

		var key = this.GetQuickAccessToolBarItemKey(ribbon, item);

		if (!string.IsNullOrEmpty(key)) {
			xml.WriteStartElement("Key");
			xml.WriteString(key);
			xml.WriteEndElement();
		}
		else {
			xml.WriteStartElement("UnsupportedItem");
			xml.WriteString(item.ToString() ?? item.GetType().ToString());
			xml.WriteEndElement();
		}
	}

	/// <summary>
	/// Serializes the Ribbon QAT items to the specified <see cref="StringBuilder"/>.
	/// </summary>
	/// <param name="xml">The <see cref="XmlWriter"/> to which the data should be serialized.</param>
	/// <param name="ribbon">The <see cref="Ribbon"/>.</param>
	/// <param name="options">The <see cref="RibbonSerializerOptions"/> to use.</param>
	private void SerializeQuickAccessToolBarItems(XmlWriter xml, Ribbon ribbon, RibbonSerializerOptions options) {
		// When the flag is off or the toolbar is null, no QuickAccessToolBarItems element is
		// written; null items are skipped and an all-null list writes nothing.
		if (options.HasFlag(RibbonSerializerOptions.QuickAccessToolBarItems)) {
			var toolBar = ribbon.QuickAccessToolBar;
			if (toolBar != null) {
				var hasItems = false;
				foreach (var item in toolBar.Items!) {
					if (item != null) {
						if (!hasItems) {
							xml.WriteStartElement("QuickAccessToolBarItems");
							hasItems = true;
						}

						this.SerializeQuickAccessToolBarItems(xml, ribbon, item, options);
					}
				}

				if (hasItems) xml.WriteEndElement();
			}
		}
	}

	/// <summary>
	/// Serializes the ribbon layout to the specified <see cref="StringBuilder"/>.
	/// </summary>
	/// <param name="xml">The <see cref="XmlWriter"/> to which the data should be serialized.</param>
	/// <param name="ribbon">The <see cref="Ribbon"/>.</param>
	/// <param name="options">The <see cref="RibbonSerializerOptions"/> to use.</param>
	private void SerializeRibbon(XmlWriter xml, Ribbon ribbon, RibbonSerializerOptions options) {
		// Properties are written before items; loading processes children in document order, so
		// property setters run before the toolbar is rebuilt.
		xml.WriteStartElement("Ribbon");
		xml.WriteAttributeString("Version", RibbonSerializer.formatVersion.ToString());

		this.SerializeProperties(xml, ribbon, options);
		this.SerializeQuickAccessToolBarItems(xml, ribbon, options);

		xml.WriteEndElement();
	}

	/// <summary>
	/// Serializes the ribbon properties to the specified <see cref="StringBuilder"/>.
	/// </summary>
	/// <param name="xml">The <see cref="XmlWriter"/> to which the data should be serialized.</param>
	/// <param name="ribbon">The <see cref="Ribbon"/>.</param>
	/// <param name="options">The <see cref="RibbonSerializerOptions"/> to use.</param>
	private void SerializeProperties(XmlWriter xml, Ribbon ribbon, RibbonSerializerOptions options) {
		SerializeProperties(xml, this.GetSerializedRibbonProperties(ribbon, options));
	}

	/// <summary>
	/// Deserializes a <see cref="Ribbon"/> from the given XML.
	/// </summary>
	/// <param name="ribbon">The <see cref="Ribbon"/> to deserialize.</param>
	/// <param name="xml">The XML.</param>
	public void Deserialize(Ribbon ribbon, string xml) {
		this.Deserialize(ribbon, xml, RibbonSerializerOptions.All);
	}

	/// <summary>
	/// Deserializes a <see cref="Ribbon"/> from the given XML.
	/// </summary>
	/// <param name="ribbon">The <see cref="Ribbon"/> to deserialize.</param>
	/// <param name="xml">The XML.</param>
	/// <param name="options">The <see cref="RibbonSerializerOptions"/> to use.</param>
	public void Deserialize(Ribbon ribbon, string xml, RibbonSerializerOptions options) {
		ArgumentNullException.ThrowIfNull(ribbon);

		// With None nothing is parsed, so even malformed XML is accepted silently.
		if (options == RibbonSerializerOptions.None) return;

		using (var reader = CreateXmlReader(xml)) {
			var xdocument = XDocument.Load(reader);
			// A root of any other name is ignored without error; malformed XML still throws from
			// Load.
			if ( xdocument?.Root?.Name.LocalName == "Ribbon")
				this.DeserializeElement(xdocument.Root, ribbon, options);
		}
	}

	/// <summary>
	/// Gets a serialized item for a Ribbon QAT item.
	/// </summary>
	/// <param name="ribbon">The ribbon to project from.</param>
	/// <param name="item">The QAT item object.</param>
	/// <returns>
	/// A serialized item for the Ribbon QAT item.
	/// </returns>
	protected virtual string? GetQuickAccessToolBarItemKey(Ribbon ribbon, object item) {
		// A key from the keyed-object resolver wins; the container lookup is tried only for plain
		// data items, since an AvaloniaObject gets no fallback.
		var key = BarKeyedObjectResolver.GetObjectKey(item);
		if (key == null) {
			if (!(item is global::Avalonia.AvaloniaObject)) {
				var toolBar = ribbon.QuickAccessToolBar;
				if (toolBar != null && toolBar.Items!.Contains(item)) {
					// Works only while the item has a realized container; otherwise the key stays
					// null and the item is saved as unsupported.
					var control = toolBar.ContainerFromItem(item);
					if (control != null)
						key = BarControlService.GetKey(control);
				}
			}
		}

		return key;
	}

	/// <summary>
	/// Gets the serialized ribbon properties.
	/// </summary>
	/// <param name="ribbon">The ribbon to project from.</param>
	/// <param name="options">The <see cref="RibbonSerializerOptions"/> to use.</param>
	/// <returns>
	/// A collection of serialized ribbon properties.
	/// </returns>
	protected virtual IEnumerable<KeyValuePair<string, string>> GetSerializedRibbonProperties(Ribbon ribbon, RibbonSerializerOptions options) {
		// Booleans use XmlConvert, giving "true"/"false", which bool.TryParse on load accepts
		// case-insensitively; enums use their names, parsed back with Enum.TryParse.
		if (options.HasFlag(RibbonSerializerOptions.LayoutMode))
			yield return new KeyValuePair<string, string>("LayoutMode", ribbon.LayoutMode.ToString());
		if (options.HasFlag(RibbonSerializerOptions.MinimizedState))
			yield return new KeyValuePair<string, string>("IsMinimized", XmlConvert.ToString(ribbon.IsMinimized));
		if (options.HasFlag(RibbonSerializerOptions.QuickAccessToolBarAllowLabels))
			yield return new KeyValuePair<string, string>("AllowLabelsOnQuickAccessToolBar", XmlConvert.ToString(ribbon.AllowLabelsOnQuickAccessToolBar));
		if (options.HasFlag(RibbonSerializerOptions.QuickAccessToolBarLocation))
			yield return new KeyValuePair<string, string>("QuickAccessToolBarLocation", ribbon.QuickAccessToolBarLocation.ToString());
		if (options.HasFlag(RibbonSerializerOptions.QuickAccessToolBarMode))
			yield return new KeyValuePair<string, string>("QuickAccessToolBarMode", ribbon.QuickAccessToolBarMode.ToString());
	}

	/// <summary>
	/// Serializes a <see cref="Ribbon"/> to XML.
	/// </summary>
	/// <param name="ribbon">The <see cref="Ribbon"/> to serialize.</param>
	/// <returns>A string of XML that represents the <see cref="Ribbon"/>'s serialized properties.</returns>
	public string Serialize(Ribbon ribbon) {
		return this.Serialize(ribbon, RibbonSerializerOptions.All);
	}

	/// <summary>
	/// Serializes a <see cref="Ribbon"/> to XML.
	/// </summary>
	/// <param name="ribbon">The <see cref="Ribbon"/> to serialize.</param>
	/// <param name="options">The <see cref="RibbonSerializerOptions"/> to use.</param>
	/// <returns>A string of XML that represents the <see cref="Ribbon"/>'s serialized properties.</returns>
	public string Serialize(Ribbon ribbon, RibbonSerializerOptions options) {
		ArgumentNullException.ThrowIfNull(ribbon);

		// The writer must be flushed before reading the builder, or buffered output would be
		// missing from the result.
		StringBuilder sb = new();
		using (var xml = RibbonSerializer.CreateXmlWriter(sb)) {
			xml.WriteStartDocument();
			xml.WriteComment(" Quanenia Avalonia Bars - Ribbon layout (vendor.example) ");
			this.SerializeRibbon(xml, ribbon, options);
			xml.WriteEndDocument();
			xml.Flush();

			return sb.ToString();
		}
	}

	/// <summary>
	/// Sets a serialized property on a Ribbon.
	/// </summary>
	/// <param name="ribbon">The target <see cref="Ribbon"/>.</param>
	/// <param name="name">The name of the serialized property.</param>
	/// <param name="value">The value of the serialized property.</param>
	/// <param name="options">The <see cref="RibbonSerializerOptions"/> to use.</param>
	protected virtual void SetSerializedRibbonProperty(Ribbon ribbon, string name, string value, RibbonSerializerOptions options) {
		ArgumentNullException.ThrowIfNull(ribbon);

		// Values that fail to parse, unknown names and names whose option flag is off are all
		// ignored, leaving the ribbon property unchanged.
		switch (name) {
			case "LayoutMode":
				if (options.HasFlag(RibbonSerializerOptions.LayoutMode) && Enum.TryParse(value, out RibbonLayoutMode layoutMode))
					ribbon.LayoutMode = layoutMode;
				break;
			case "IsMinimized":
				if (options.HasFlag(RibbonSerializerOptions.MinimizedState) && bool.TryParse(value, out var isMinimized))
					ribbon.IsMinimized = isMinimized;
				break;
			case "AllowLabelsOnQuickAccessToolBar":
				if (options.HasFlag(RibbonSerializerOptions.QuickAccessToolBarAllowLabels) && bool.TryParse(value, out var allowLabelsOnQuickAccessToolBar))
					ribbon.AllowLabelsOnQuickAccessToolBar = allowLabelsOnQuickAccessToolBar;
				break;
			case "QuickAccessToolBarLocation":
				if (options.HasFlag(RibbonSerializerOptions.QuickAccessToolBarLocation) && Enum.TryParse(value, out RibbonQuickAccessToolBarLocation location))
					ribbon.QuickAccessToolBarLocation = location;
				break;
			case "QuickAccessToolBarMode":
				if (options.HasFlag(RibbonSerializerOptions.QuickAccessToolBarMode) && Enum.TryParse(value, out RibbonQuickAccessToolBarMode mode))
					ribbon.QuickAccessToolBarMode = mode;
				break;
		}
	}
}
