using System;
using System.ComponentModel.DataAnnotations;
using Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm
{
  #region RibbonTabRowToolBarViewModel
  
	/// <summary>
	/// Represents a view model for a tool bar that is displayed in the ribbon's tab row.
	/// </summary>
	public class RibbonTabRowToolBarViewModel : ObservableObjectBase, IHasTag
	{

	  #region Data

	  /// <summary>
	  /// Starts as true, so a new tool bar is shown until it is hidden.
	  /// </summary>
	  private bool mIsVisible = true;
	  /// <summary>
	  /// Readonly, so one collection instance lasts for the object's lifetime. Bound views follow
	  /// additions, removals and moves through the collection's own change events, since no
	  /// notification is raised for Items itself.
	  /// </summary>
	  private readonly System.Collections.ObjectModel.ObservableCollection<object> mItems = new System.Collections.ObjectModel.ObservableCollection<object>();
    private object mTag;
    
	  #endregion // Data

	  #region Properties

	  /// <summary>
		/// Gets or sets whether the tool bar is visible.
		/// </summary>
		public bool IsVisible {
      get { return this.mIsVisible; }
      // The name passed must match the property, or views bound to IsVisible will not refresh.
      set { this.SetProperty(ref this.mIsVisible, value, nameof(IsVisible)); }
    }

	  /// <summary>
		/// Gets the items that are in the tool bar in the display order.
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<object> Items {
      get { return this.mItems; }
    }

    /// <summary>
    /// Gets or sets an arbitrary value to associate with this object.
    /// </summary>
    public object Tag {
      get { return this.mTag; }
      set { this.SetProperty(ref this.mTag, value, nameof(Tag)); }
    }

    #endregion // Properties

    #region Methods

    /// <summary>
    /// Returns a <see cref="String"/> containing the full type name of this instance and its item count.
    /// </summary>
    /// <returns>A <see cref="String"/> containing the full type name of this instance and its item count.</returns>
    public override string ToString() => $"{this.GetType().FullName}[{this.Items.Count} items]";

    #endregion // Methods

  }
  
  #endregion // RibbonTabRowToolBarViewModel

}
