using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.VisualTree;
using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// Represents the items control within the <see cref="UserPromptControl"/> that hosts the result buttons.
/// </summary>
[System.ComponentModel.ToolboxItem(false)]
public class UserPromptButtonItemsControl : ItemsControl
{
	/// <see cref="ItemsControl.ClearContainerForItemOverride(Control)"/>
	protected override void ClearContainerForItemOverride(Control container)
	{
		// Only the command this control assigned is cleared; a command the user supplied is left
		// alone.
		if (container is Button buttonContainer && 
			this.TemplatedParent is UserPromptControl promptControlTemplatedParent &&
			buttonContainer.Command == promptControlTemplatedParent.SetResultCommand)
		{
			// Command should be null so the container can easily be recycled in the future
			buttonContainer.Command = null;

			// If the command parameter refers to the same result as the item's result, also reset that
			if (Enum.TryParse(typeof(MessageBoxResult), buttonContainer.CommandParameter?.ToString(), out var result) &&
				(MessageBoxResult)result == UserPromptControl.GetButtonResult(buttonContainer))
			{
				buttonContainer.CommandParameter = null;
			}
		}

		// Runs after the reset so the base clears a container that no longer points at the prompt.
		base.ClearContainerForItemOverride(container);
	}

	/// <see cref="ItemsControl.CreateContainerForItemOverride(Object,Int32,Object)"/>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey)
	{
		return new Button();
	}

	/// <see cref="ItemsControl.NeedsContainerOverride"/>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey)
	{
		// Items that are already Buttons act as their own containers; anything else is wrapped in
		// a new Button.
		return base.NeedsContainer<Button>(item, out recycleKey);
	}

	/// <see cref="ItemsControl.OnCreateAutomationPeer"/>
	protected override AutomationPeer OnCreateAutomationPeer()
	{
		return new Automation.Peers.UserPromptButtonItemsControlAutomationPeer(this);
	}

	/// <see cref="ItemsControl.PrepareContainerForItemOverride(Control,Object,Int32)"/>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index)
	{
		base.PrepareContainerForItemOverride(container, item, index);

		// If no command is specified, ensure the container has a command that communicates with the user prompt control,
		//  and ensure there's a command parameter equal to the result of the container
		if (container is Button buttonContainer && 
			this.TemplatedParent is UserPromptControl promptControlTemplatedParent &&
			buttonContainer.Command is null)
		{
			// An existing parameter is kept; only a null one is filled with the button's result.
			buttonContainer.CommandParameter ??= UserPromptControl.GetButtonResult(buttonContainer);
			buttonContainer.Command = promptControlTemplatedParent.SetResultCommand; 
		}
	}
}
