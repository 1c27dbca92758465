namespace QuaneniaSoftware.Internal;

using System;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using Avalonia.Controls;

/// <summary>
/// Represents a target of a dock guide control.
/// </summary>
internal class DockGuideTarget
{
    #region Private Fields
    private readonly DockGuideBase? dockGuide;
    private readonly IDockTarget target;
    private readonly Dock? targetDock;
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="DockGuideTarget"/> class.
    /// </summary>
    /// <param name="dockGuide">The dock guide that provides the target.</param>
    /// <param name="target">The target.</param>
    /// <param name="targetDock">The target dock.</param>
    /// <exception cref="ArgumentNullException"><paramref name="target"/> is a <see langword="null" /> (Nothing in Visual Basic) reference.</exception>
    public DockGuideTarget(DockGuideBase? dockGuide, IDockTarget target, Dock? targetDock)
    {
        this.dockGuide = dockGuide;
        this.targetDock = targetDock;
        // Only target is required. A null dockGuide means the target did not come from a guide,
        // and a null targetDock means no side was chosen.
        this.target = target ?? throw new ArgumentNullException(nameof(target));
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// Gets the dock guide that provides the target.
    /// </summary>
    /// <remarks><para>
    /// A <see langword="null"/> (<see langword="Nothing"/> in Visual Basic) reference indicates that the target did not originate from a dock guide.
    /// </para></remarks>
    public DockGuideBase? DockGuide { get => this.dockGuide; }
    #endregion

    #region Public Members

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Compares with the specified object.
    /// </summary>
    public override bool Equals([NotNullWhen(true)] object? obj)
    {
        if (obj is DockGuideTarget that)
        {
            if (this.DockGuide == that.DockGuide && this.Target == that.Target)
            {
                var dock = this.TargetDock;
                var otherDock = that.TargetDock;
                // Two targets with no dock compare equal. A target with no dock never equals one
                // that has a dock.
                return ((dock == otherDock) && dock.HasValue == otherDock.HasValue);
            }
        }
        return false;
    }

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Returns a hash code for the current instance.
    /// </summary>
    public override int GetHashCode()
    {
        // DockGuide is left out of the hash. Targets that differ only by guide share a hash but
        // stay unequal, which is consistent with Equals because equal instances always share
        // Target and TargetDock.
        var hashCode = this.Target.GetHashCode();
        if (this.TargetDock.HasValue)
            hashCode = HashCode.Combine(hashCode, this.TargetDock.GetHashCode());
        return hashCode;
    }

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Gets the target.
    /// </summary>
    public IDockTarget Target { get => this.target; }

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Gets the target dock, which is which side of the target where docking occurs.
    /// </summary>
    public Dock? TargetDock { get => this.targetDock; }
    #endregion
}
