using Avalonia;
using Avalonia.Data;

#nullable enable

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
	/// <summary>
	/// Allows programmatic evaluation of binding expressions.
	/// </summary>
	/// <exclude />
	internal class BindingExpressionHelper : StyledElement
	{
		#region Public Fields
		
		/// <summary>
		/// Identifies the <see cref="Value"/> property.
		/// </summary>
		public static readonly StyledProperty<object?> ValueProperty = AvaloniaProperty.Register<BindingExpressionHelper, object?>(nameof(Value), defaultBindingMode: BindingMode.OneWay);
		
		#endregion
		
		#region Public Methods
		
		/// <summary>
		/// Evaluates the specified binding using the specified <see cref="DataContext"/>.
		/// </summary>
		/// <typeparam name="T">The result type.</typeparam>
		/// <param name="binding">The binding.</param>
		/// <param name="dataContext">The data context.</param>
		/// <returns>The result as the specified type.</returns>
		public T? GetBindingValue<T>(BindingBase binding, object? dataContext) where T : class
		{
			// Evaluates synchronously. A binding that produces its value later reads as null here.
			object? result;
			try
			{
				if (dataContext is not null)
					this.DataContext = dataContext;
				this.Bind(ValueProperty, binding);
				result = this.GetValue(ValueProperty);
			}
			finally
			{
				// The binding and any data context are cleared even if evaluation throws, so the
				// shared helper does not keep references to them between calls.
				this.ClearValue(ValueProperty);
				if (dataContext is not null)
					this.ClearValue(DataContextProperty);
			}
			// A value of another type comes back as null, not as a cast error.
			return result as T;
		}
		
		#endregion
		
		#region Public Properties
		
		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public object? Value
		{
			get => this.GetValue(ValueProperty);
			set => this.SetValue(ValueProperty, value);
		}
		
		#endregion
	}
}
