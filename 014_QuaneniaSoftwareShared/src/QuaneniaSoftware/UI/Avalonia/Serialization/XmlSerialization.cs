using System.Linq.Expressions;
using System.Reflection;

namespace QuaneniaSoftware.UI.Avalonia.Serialization;

/// <summary>
/// A property of an <see cref="XmlObjectBase"/> that is serialized.
/// </summary>
public interface IXmlSerializerProperty {

	/// <summary>Gets the property's name.</summary>
	string Name { get; }

	/// <summary>Returns the property's value on the owner.</summary>
	object? GetValue(object owner);

	/// <summary>Returns whether the property's value on the owner is written.</summary>
	bool ShouldSerialize(object owner);
}

/// <summary>
/// A serialized property given by an expression that reads it, with an optional test of whether it is written.
/// </summary>
public class XmlSerializerProperty<TOwner, TValue> : IXmlSerializerProperty {

	private readonly Func<TOwner, TValue> getter;
	private readonly Func<TOwner, bool>? shouldSerialize;

	/// <summary>Initializes a new instance of the <see cref="XmlSerializerProperty{TOwner, TValue}"/> class.</summary>
	/// <param name="property">An expression reading the property, such as <c>x =&gt; x.Content</c>.</param>
	/// <param name="shouldSerialize">Tells whether the value is written; <c>null</c> writes it always.</param>
	public XmlSerializerProperty(Expression<Func<TOwner, TValue>> property, Func<TOwner, bool>? shouldSerialize = null) {
		var body = property.Body is UnaryExpression { NodeType: ExpressionType.Convert } convert ? convert.Operand : property.Body;
		if (body is not MemberExpression { Member: PropertyInfo or FieldInfo } member)
			throw new ArgumentException("The expression must read a property or field.", nameof(property));
		this.Name = member.Member.Name;
		this.getter = property.Compile();
		this.shouldSerialize = shouldSerialize;
	}

	/// <inheritdoc/>
	public string Name { get; }

	/// <inheritdoc/>
	public object? GetValue(object owner) => this.getter((TOwner)owner);

	/// <inheritdoc/>
	public bool ShouldSerialize(object owner) => this.shouldSerialize?.Invoke((TOwner)owner) ?? true;
}

/// <summary>
/// The base of the XML nodes of a serialized object tree.
/// </summary>
public abstract class XmlObjectBase {

	/// <summary>Returns the node's serialized properties; derived nodes add theirs after the base's.</summary>
	public virtual IEnumerable<IXmlSerializerProperty> GetSerializerProperties() => [];
}

/// <summary>
/// The data of an event about an object and its XML node.
/// </summary>
public class ItemSerializationEventArgs : EventArgs {

	/// <summary>Initializes a new instance of the <see cref="ItemSerializationEventArgs"/> class.</summary>
	public ItemSerializationEventArgs(object item, XmlObjectBase node) {
		this.Item = item;
		this.Node = node;
	}

	/// <summary>Gets the object.</summary>
	public object Item { get; }

	/// <summary>Gets the object's XML node.</summary>
	public XmlObjectBase Node { get; }
}

/// <summary>
/// The base of serializers that turn an object into a tree of XML nodes with a root of type <typeparamref name="TRoot"/> and apply such a tree back.
/// </summary>
public abstract class XmlSerializerBase<TObj, TRoot> where TRoot : XmlObjectBase {

	/// <summary>The node types the tree may hold, with the element name each is written under (<c>null</c>: the type's own).</summary>
	private readonly Dictionary<Type, string?> registeredTypes = new();

	/// <summary>Initializes a new instance of the <see cref="XmlSerializerBase{TObj, TRoot}"/> class with a root node, if any.</summary>
	protected XmlSerializerBase(TRoot? root) {
		this.RootNode = root;
	}

	/// <summary>Occurs when an object has been serialized into a node.</summary>
	public event EventHandler<ItemSerializationEventArgs>? ObjectSerialized;

	/// <summary>Occurs when a node has been deserialized into an object.</summary>
	public event EventHandler<ItemSerializationEventArgs>? ObjectDeserialized;

	/// <summary>Gets or sets the root node.</summary>
	public TRoot? RootNode { get; set; }

	/// <summary>Applies the root node to the object.</summary>
	public abstract void ApplyTo(TObj obj);

	/// <summary>Creates the root node of the object.</summary>
	public abstract TRoot CreateRootNodeFor(TObj obj);

	/// <summary>Registers a node type the tree may hold, under the element name, or under its own when <c>null</c>.</summary>
	public void RegisterType<T>(string? elementName) where T : XmlObjectBase => this.registeredTypes[typeof(T)] = elementName;

	/// <summary>Raises <see cref="ObjectSerialized"/>.</summary>
	protected void RaiseObjectSerialized(ItemSerializationEventArgs e) => this.ObjectSerialized?.Invoke(this, e);

	/// <summary>Raises <see cref="ObjectDeserialized"/>.</summary>
	protected void RaiseObjectDeserialized(ItemSerializationEventArgs e) => this.ObjectDeserialized?.Invoke(this, e);
}
