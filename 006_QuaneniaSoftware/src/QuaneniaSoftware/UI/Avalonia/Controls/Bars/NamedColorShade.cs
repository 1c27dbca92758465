using Avalonia;
using Avalonia.Media;

#nullable enable

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
	/// <summary>
	/// Represents a named color shade.
	/// </summary>
	public class NamedColorShade
	{
		#region Private Fields
		
		/// <summary>
		/// The fields are mutable, so a shade returned from ColorShadeGenerator can be renamed or
		/// recolored by its holder.
		/// </summary>
		private Color _color;
		private string? _name;
		
		#endregion
		
		#region Constructors
		
		/// <summary>
		/// Initializes a new instance of the <see cref="NamedColorShade"/> class.
		/// </summary>
		/// <param name="color">The underlying color</param>
		/// <param name="name">The name of the color.</param>
		public NamedColorShade(Color color, string name)
		{
			_color = color;
			_name = name;
		}
		
		#endregion
		
		#region Public Properties
		
		/// <summary>
		/// Gets or sets the color.
		/// </summary>
		/// <value>The color.</value>
		public Color Color
		{
			get { return _color; }
			set { _color = value; }
		}
		
		/// <summary>
		/// Gets or sets the name of the color.
		/// </summary>
		/// <value>The name of the color.</value>
		public string? Name
		{
			get { return _name; }
			set { _name = value; }
		}
		
		#endregion
	}
}
