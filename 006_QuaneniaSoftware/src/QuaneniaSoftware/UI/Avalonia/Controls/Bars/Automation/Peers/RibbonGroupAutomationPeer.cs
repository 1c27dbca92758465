using System.Collections.Generic;
using System.Linq;
using Avalonia.Automation.Peers;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="RibbonGroup"/>s.
/// </summary>
public class RibbonGroupAutomationPeer : ControlAutomationPeer
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonGroupAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="RibbonGroup"/>.</param>
	public RibbonGroupAutomationPeer(RibbonGroup owner)
		: base(owner) {
	}

	/******************************
	 * Methods
	 ******************************/

	/// <inheritdoc />
	protected override AutomationControlType GetAutomationControlTypeCore()
		=> AutomationControlType.Group;

	/// <summary>
	/// The id comes from the shared resolver, with the base id as the fallback.
	/// </summary>
	protected override string GetAutomationIdCore()
		=> this.ResolveAutomationId(() => base.GetAutomationIdCore());

	/// <inheritdoc />
	protected override IReadOnlyList<AutomationPeer>? GetChildrenCore() {
		var children = base.GetChildrenCore()?.ToList();

		// Control group peers are flattened away so that their controls appear as direct children
		// of the ribbon group.
		if (children is not null) {
			// Replace control groups with their children
			for (int i = children.Count - 1; i >= 0; i--) {
				var childPeer = (AutomationPeer?)(children[i] as RibbonControlGroupAutomationPeer)
					?? children[i] as RibbonMultiRowControlGroupAutomationPeer;
				if (childPeer is not null) {
					children.RemoveAt(index: i);
					var subChildren = childPeer.GetChildren();
					if (subChildren is not null) {
						// Inserting the sub-children in reverse at the same index keeps their
						// original order: children A,B inserted as B then A at index i end up as
						// A,B.
						for (int j = subChildren.Count - 1; j >= 0; j--) {
							children.Insert(index: i, subChildren[j]);
						}
					}
				}
			}
		}

		return children;
	}

	/// <inheritdoc />
	protected override string GetClassNameCore()
		=> Owner.GetType().Name;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "ribbon group";

	/// <inheritdoc />
	protected override string GetNameCore()
		=> this.ResolveName(() => base.GetNameCore());
}
