/*
 * Records a docking window's docked size and unique id as an AvaloniaObject node of type OpJ that
 * has no children. It can be built from a DockingWindow or copied from another instance, and it
 * stamps its own creation time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using Avalonia;

namespace QuaneniaSoftware.Internal;

internal class R1D : AvaloniaObject, OpJ
{
	IEnumerable<OpJ> OpJ.ChildNodes
	{
		// The iterator yields nothing, so this node always reports an empty child sequence.
		get
		{
			yield break;
		}
	}

	public Size ContainerDockedSize { get; internal set; }

	[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
	public DateTime I1g { get; internal set; }

	public Guid UniqueId { get; internal set; }

	internal R1D()
	{
		// Default size of 200 by 200, kept only when no source object overwrites it.
		ContainerDockedSize = new Size(200.0, 200.0);
		// Local wall-clock time at construction; both public constructors chain here, so every
		// instance gets its own timestamp.
		I1g = DateTime.Now;
	}

	public R1D(R1D otherBreadcrumb)
		: this()
	{
		if (otherBreadcrumb == null)
		{
			throw new ArgumentNullException("otherBreadcrumb");
		}
		// Copies only the size and id, so the copy's I1g is its own construction time rather than
		// the source's.
		ContainerDockedSize = otherBreadcrumb.ContainerDockedSize;
		UniqueId = otherBreadcrumb.UniqueId;
	}

	public R1D(DockingWindow window)
		: this()
	{
		if (window == null)
		{
			throw new ArgumentNullException("window");
		}
		ContainerDockedSize = window.VjC();
		UniqueId = window.UniqueId;
	}
}
