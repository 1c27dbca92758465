using System;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>Provides options for cloning an object, overriding those declared in a <see cref="ICloneService">clone service</see>.</summary>
public class CloneOptions
{
	/// <summary>
	/// Defaults to true, so a failed clone yields the original object unless a caller opts out.
	/// </summary>
	private bool _useOriginalObjectWhenCloneUnavailable = true;
	/// <summary>
	/// Null leaves the type to the clone manifest; a non-null value overrides it and must have a
	/// public parameterless constructor unless InstanceFactory is set.
	/// </summary>
	private Type? _cloneType;
	private bool _ignoreCloneableObjects;
	/// <summary>
	/// Required when CloneType is abstract, since no instance can be constructed directly; the
	/// factory may return null.
	/// </summary>
	private Func<object?>? _instanceFactory;

	/// <summary>Initializes a new instance of the <see cref="CloneOptions"/> class.</summary>
	public CloneOptions()
	{
	}

	/// <summary>Returns or sets the type of clone to create; overrides the value specified by a clone manifest.</summary>
	/// <value>A <see cref="Type"/> identifying the type of the clone to create.</value>
	/// <remarks>If the type does not have a public default constructor, set the <see cref="InstanceFactory"/> property.</remarks>
	[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicParameterlessConstructor)]
	public Type? CloneType {
		get => _cloneType;
		set => _cloneType = value;
	}

	/// <summary>Returns or sets a value indicating whether to ignore the clone methods of any objects implementing <see cref="ICloneable"/>, just clone the properties.</summary>
	/// <value>If <c>true</c>, will not call the <see cref="ICloneable.Clone">Clone</see> method of the object's <see cref="ICloneable"/> implementation, just clone the properties.</value>
	public bool IgnoreCloneableObjects {
		get => _ignoreCloneableObjects;
		set => _ignoreCloneableObjects = value;
	}

	/// <summary>Returns or sets a user-provided factory that can be used to create new instances of the clone type; this is required to create instances of abstract types.</summary>
	/// <value>A <see cref="Func{T}"/> that takes no parameters and creates new instances of a particular <see cref="Type"/>.</value>
	public Func<object?>? InstanceFactory {
		get => _instanceFactory;
		set => _instanceFactory = value;
	}

	/// <summary>Returns or sets a value indicating whether to return the original object when a clone is unavailable.</summary>
	/// <value>If <c>true</c>, the original object is returned when a clone cannot be created. The default is <c>true</c>.</value>
	public bool UseOriginalObjectWhenCloneUnavailable {
		get => _useOriginalObjectWhenCloneUnavailable;
		set => _useOriginalObjectWhenCloneUnavailable = value;
	}
}
