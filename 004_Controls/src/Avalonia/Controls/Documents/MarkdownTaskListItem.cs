/*
 * List item for task lists. Its only addition is a styled IsChecked property, false by default,
 * that holds the item's check state.
 */
using Avalonia.Controls.Documents;
using Avalonia.Data;

namespace Avalonia.Controls.Documents
{
    public class MarkdownTaskListItem : ListItem
    {
        public static readonly StyledProperty<bool> IsCheckedProperty =
            AvaloniaProperty.Register<MarkdownTaskListItem, bool>(nameof(IsChecked));

        public bool IsChecked
        {
            get => GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }
    }
}
