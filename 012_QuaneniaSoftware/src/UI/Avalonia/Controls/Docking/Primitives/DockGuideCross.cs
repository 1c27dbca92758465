/*
 * Arranges nine dock guides in a plus shape on a five-by-five auto-sized grid. The constructor
 * places every guide once, and UpdateTargets then only retargets each guide and shows or hides it;
 * no guide is ever added or removed afterwards.
 */
using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// The cross of dock guides shown over the container under the pointer: the centre guide, the four inner guides, and four outer
/// guides beyond them.
/// </summary>
public class DockGuideCross : Grid
{
	/// <summary>
	/// The guides live for the whole life of the cross and are reused each time the targets change.
	/// </summary>
	private readonly DockGuideCenter center = new DockGuideCenter();
	private readonly DockGuideInnerLeft innerLeft = new DockGuideInnerLeft();
	private readonly DockGuideInnerTop innerTop = new DockGuideInnerTop();
	private readonly DockGuideInnerRight innerRight = new DockGuideInnerRight();
	private readonly DockGuideInnerBottom innerBottom = new DockGuideInnerBottom();
	private readonly DockGuideOuterLeft outerLeft = new DockGuideOuterLeft();
	private readonly DockGuideOuterTop outerTop = new DockGuideOuterTop();
	private readonly DockGuideOuterRight outerRight = new DockGuideOuterRight();
	private readonly DockGuideOuterBottom outerBottom = new DockGuideOuterBottom();

	/// <summary>Initializes a new instance of the <see cref="DockGuideCross"/> class.</summary>
	public DockGuideCross()
	{
		// Only the middle row and column hold guides, so the other auto-sized cells stay empty.
		for (var i = 0; i < 5; i++)
		{
			RowDefinitions.Add(new RowDefinition(GridLength.Auto));
			ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
		}
		// Outer guides take indexes 0 and 4, inner guides take 1 and 3, and the centre guide takes
		// cell 2,2.
		Place(outerTop, 0, 2);
		Place(innerTop, 1, 2);
		Place(outerLeft, 2, 0);
		Place(innerLeft, 2, 1);
		Place(center, 2, 2);
		Place(innerRight, 2, 3);
		Place(outerRight, 2, 4);
		Place(innerBottom, 3, 2);
		Place(outerBottom, 4, 2);
	}

	private void Place(Control guide, int row, int column)
	{
		SetRow(guide, row);
		SetColumn(guide, column);
		Children.Add(guide);
	}

	/// <summary>Points the guides at their targets and shows only the kinds given.</summary>
	internal void UpdateTargets(IDockTarget? outerTarget, IDockTarget? innerTarget, IDockTarget? centerTarget, DockGuideKinds kinds)
	{
		// The four outer guides share one target, the four inner guides share another, and the
		// centre guide has its own; each flag is tested on its own.
		Set(outerLeft, outerTarget, kinds.HasFlag(DockGuideKinds.OuterLeft));
		Set(outerTop, outerTarget, kinds.HasFlag(DockGuideKinds.OuterTop));
		Set(outerRight, outerTarget, kinds.HasFlag(DockGuideKinds.OuterRight));
		Set(outerBottom, outerTarget, kinds.HasFlag(DockGuideKinds.OuterBottom));
		Set(innerLeft, innerTarget, kinds.HasFlag(DockGuideKinds.InnerLeft));
		Set(innerTop, innerTarget, kinds.HasFlag(DockGuideKinds.InnerTop));
		Set(innerRight, innerTarget, kinds.HasFlag(DockGuideKinds.InnerRight));
		Set(innerBottom, innerTarget, kinds.HasFlag(DockGuideKinds.InnerBottom));
		Set(center, centerTarget, kinds.HasFlag(DockGuideKinds.Center));
	}

	private static void Set(DockGuideBase guide, IDockTarget? target, bool isShown)
	{
		// A guide shows only when its flag is set and its target is not null. For example, Center
		// set with a null centerTarget leaves the guide with no target and hidden.
		guide.Target = isShown ? target : null;
		guide.IsVisible = isShown && target is not null;
	}
}
