using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.VisualTree;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Serialization;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization;

/// <summary>
/// Allows for the serialization and deserialization of the properties of a <see cref="DockSite"/> as well as all hosted <see cref="DockingWindow"/> elements.
/// </summary>
public class DockSiteLayoutSerializer : XmlSerializerBase<DockSite, XmlDockSiteLayout> {

	// Private members
	private DockSiteSerializationBehavior serializationBehavior;
	
	// Public members

	/// <summary>
	/// Initializes a new instance of the <see cref="DockSiteLayoutSerializer"/> class.
	/// </summary>
	public DockSiteLayoutSerializer(XmlDockSiteLayout? layout = null) : base(layout) {
		this.RegisterType<XmlAutoHideContainers>(null);
		this.RegisterType<XmlAutoHideTabStrip>(null);
		this.RegisterType<XmlDockSiteLayout>(null);
		this.RegisterType<XmlDocumentWindow>(null);
		this.RegisterType<XmlDocumentWindowReference>(null);
		this.RegisterType<XmlDockHost>(null);
		this.RegisterType<XmlSplitContainer>(null);
		this.RegisterType<XmlStandardMdiHost>(null);
		this.RegisterType<XmlTabbedMdiContainer>(null);
		this.RegisterType<XmlTabbedMdiHost>(null);
		this.RegisterType<XmlToolWindow>(null);
		this.RegisterType<XmlToolWindowContainer>(null);
		this.RegisterType<XmlToolWindowReference>(null);
		this.RegisterType<XmlDockingWindowBreadcrumb>(null);
		this.RegisterType<XmlWorkspace>(null);
	}

	/// <summary>
	/// Ensures the templates of the <see cref="DockSite"/> and its docking elements are applied.
	/// </summary>
	/// <param name="dockSite">The <see cref="DockSite"/>.</param>
	private static void EnsureChildrenCompleted(DockSite dockSite) {
		dockSite.ApplyTemplate();
		// Templates are applied to every docking element as well as the site, so their template
		// parts exist before the tree is read or rebuilt.
		foreach (var result in ArrangementHelper.GetNodes<IHierarchyNode>(dockSite, null)) {
			if (result.GetNode() is Control control)
				control.ApplyTemplate();
		}
	}

	/// <summary>
	/// Gets or sets the serialization behavior for the <see cref="DockSite"/>.
	/// </summary>
	public DockSiteSerializationBehavior SerializationBehavior {
		get => this.serializationBehavior;
		set => this.serializationBehavior = value;
	}

	/// <summary>
	/// Occurs when a <see cref="DockingWindow"/> is being deserialized.
	/// </summary>
	public event EventHandler<DockingWindowDeserializingEventArgs>? DockingWindowDeserializing;

	/// <summary>
	/// Raises the <see cref="DockingWindowDeserializing"/> event.
	/// </summary>
	/// <param name="eventArgs">A <see cref="DockingWindowDeserializingEventArgs"/> that contains the event data.</param>
	internal void RaiseDockingWindowDeserializing(DockingWindowDeserializingEventArgs eventArgs) {
		// Raise an overridable method
		this.OnDockingWindowDeserializing(eventArgs);

		// Raise the event
		this.DockingWindowDeserializing?.Invoke(this, eventArgs);
	}

	/// <summary>
	/// Initializes a <see cref="DockSite"/> from an <see cref="XmlSerializerBase{T, T}"/>.
	/// </summary>
	/// <param name="obj">An <see cref="DockSite"/>.</param>
	public override void ApplyTo(DockSite obj) {
		ArgumentNullException.ThrowIfNull(obj, nameof(obj));
		
		var xmlDockSiteLayout = this.RootNode;
		if (xmlDockSiteLayout != null) 
			this.PopulateDockSite(obj, xmlDockSiteLayout);
	}

	/// <summary>
	/// Gets or sets a value indicating whether <see cref="DocumentWindow"/> instances that are not explicitly in the layout can remain open.
	/// </summary>
	public bool CanKeepExistingDocumentWindowsOpen { get; set; }
	
	/// <summary>
	/// Gets or sets whether <see cref="DocumentWindow"/> instances from lazy load data should only be recreated if the <see cref="XmlDockHost"/> content needs them.
	/// </summary>
	public DockingWindowDeserializationBehavior DocumentWindowDeserializationBehavior { get; set; }

	/// <summary>
	/// Raises the <see cref="DockingWindowDeserializing"/> event.
	/// </summary>
	protected virtual void OnDockingWindowDeserializing(DockingWindowDeserializingEventArgs eventArgs) {
	}
	
	/// <summary>
	/// Gets or sets whether <see cref="ToolWindow"/> instances from lazy load data should only be recreated if the <see cref="XmlDockHost"/> content needs them.
	/// </summary>
	public DockingWindowDeserializationBehavior ToolWindowDeserializationBehavior { get; set; }

	/// <summary>
	/// Gets or sets whether cached lazy load data for docking windows that are not present is serialized.
	/// </summary>
	public bool CanSerializeUnusedLazyLoadData { get; set; }

	/// <summary>
	/// Creates the root node for the specified <see cref="DockSite"/>.
	/// </summary>
	/// <param name="obj">The source <see cref="DockSite"/>.</param>
	/// <returns>A <see cref="XmlDockSiteLayout"/>.</returns>
	public override XmlDockSiteLayout CreateRootNodeFor(DockSite obj) {
		return this.SerializeDockSite(obj);
	}

	/// <summary>
	/// Serializes a <see cref="Xml.AutoHideContainers"/>.
	/// </summary>
	/// <param name="dockHost">The source object.</param>
	/// <returns>A <see cref="XmlAutoHideContainers"/>.</returns>
	private XmlAutoHideContainers SerializeAutoHideContainers(DockHost dockHost) {
		var xmlAutoHideContainers = new XmlAutoHideContainers();

		if (dockHost.AutoHideLeftContainers.Count > 0) {
			var xmlAutoHideTabStrip = this.SerializeAutoHideTabStrip(dockHost.AutoHideLeftContainers, Dock.Left);
			if (xmlAutoHideTabStrip != null) 
				xmlAutoHideContainers.Children.Add(xmlAutoHideTabStrip);
		}

		if (dockHost.AutoHideTopContainers.Count > 0) {
			var xmlAutoHideTabStrip = this.SerializeAutoHideTabStrip(dockHost.AutoHideTopContainers, Dock.Top);
			if (xmlAutoHideTabStrip != null) 
				xmlAutoHideContainers.Children.Add(xmlAutoHideTabStrip);
		}

		if (dockHost.AutoHideRightContainers.Count > 0) {
			var xmlAutoHideTabStrip = this.SerializeAutoHideTabStrip(dockHost.AutoHideRightContainers, Dock.Right);
			if (xmlAutoHideTabStrip != null) 
				xmlAutoHideContainers.Children.Add(xmlAutoHideTabStrip);
		}

		if (dockHost.AutoHideBottomContainers.Count > 0) {
			var xmlAutoHideTabStrip = this.SerializeAutoHideTabStrip(dockHost.AutoHideBottomContainers, Dock.Bottom);
			if (xmlAutoHideTabStrip != null) 
				xmlAutoHideContainers.Children.Add(xmlAutoHideTabStrip);
		}

		this.RaiseObjectSerialized(new ItemSerializationEventArgs(dockHost, xmlAutoHideContainers));
		return xmlAutoHideContainers;
	}
	
	/// <summary>
	/// Serializes a <see cref="Xml.AutoHideTabStrip"/>.
	/// </summary>
	/// <param name="collection">The source collection of <see cref="ToolWindowContainer"/> instances.</param>
	/// <param name="placement">The placement of the <see cref="Xml.AutoHideTabStrip"/>.</param>
	/// <returns>A <see cref="XmlAutoHideTabStrip"/>.</returns>
	private XmlAutoHideTabStrip? SerializeAutoHideTabStrip(ToolWindowContainerCollection collection, Dock placement) {
		var xmlAutoHideTabStrip = new XmlAutoHideTabStrip { Placement = placement };

		foreach (var toolWindowContainer in collection) {
			var xmlToolWindowContainer = this.SerializeToolWindowContainer(toolWindowContainer);
			if (xmlToolWindowContainer != null) 
				xmlAutoHideTabStrip.Children.Add(xmlToolWindowContainer);
		}

		this.RaiseObjectSerialized(new ItemSerializationEventArgs(collection, xmlAutoHideTabStrip));
		return xmlAutoHideTabStrip;
	}
	
	/// <summary>
	/// Serializes a <see cref="DockingWindowBreadcrumb"/>.
	/// </summary>
	/// <param name="item">The source <see cref="DockingWindowBreadcrumb"/>.</param>
	/// <returns>A <see cref="XmlDockingWindowBreadcrumb"/>.</returns>
	private XmlDockingWindowBreadcrumb SerializeDockingWindowBreadcrumb(DockingWindowBreadcrumb item) {
		var xmlItem = new XmlDockingWindowBreadcrumb();
		xmlItem.Serialize(item);
		this.RaiseObjectSerialized(new ItemSerializationEventArgs(item, xmlItem));
		return xmlItem;
	}
	
	/// <summary>
	/// Serializes a <see cref="XmlDockHost"/>.
	/// </summary>
	/// <param name="dockHost">A <see cref="DockHost"/>.</param>
	/// <returns>The new <see cref="XmlDockHost"/>.</returns>
	private XmlDockHost SerializeDockHost(DockHost dockHost) {
		var xmlDockHost = new XmlDockHost();
		xmlDockHost.Serialize(dockHost);

		xmlDockHost.Content = this.SerializeContent(dockHost.Child);
		xmlDockHost.AutoHideContainers = this.SerializeAutoHideContainers(dockHost);
		
		this.RaiseObjectSerialized(new ItemSerializationEventArgs(dockHost, xmlDockHost));

		return xmlDockHost;
	}

	/// <summary>
	/// Serializes the content of an <see cref="XmlSplitContainer"/>.
	/// </summary>
	/// <param name="content">The content.</param>
	/// <returns>The new <see cref="Xml.DockingWindowBase"/>.</returns>
	private XmlObjectBase? SerializeContent(object? content) {
		// Handle container types
		XmlObjectBase? xmlContent;
		switch (content) {
			case SplitContainer splitContainer:
				xmlContent = this.SerializeSplitContainer(splitContainer);
				break;
			case ToolWindowContainer toolWindowContainer:
				xmlContent = this.SerializeToolWindowContainer(toolWindowContainer);
				break;
			case Workspace workspace:
				xmlContent = this.SerializeWorkspace(workspace);
				break;
			case TabbedMdiHost mdiHost:
				xmlContent = this.SerializeTabbedMdiHost(mdiHost);
				break;
			case TabbedMdiContainer dockingWindowContainer:
				xmlContent = this.SerializeTabbedMdiContainer(dockingWindowContainer);
				break;
			case StandardMdiHost standardMdiHost:
				xmlContent = this.SerializeStandardMdiHost(standardMdiHost);
				break;
			default:
				xmlContent = null;
				break;
		}
		
		return xmlContent;
	}

	/// <summary>
	/// Serializes a <see cref="DockSite"/>.
	/// </summary>
	/// <param name="dockSite">The source <see cref="DockSite"/>.</param>
	/// <returns>A <see cref="XmlDockSiteLayout"/>.</returns>
	private XmlDockSiteLayout SerializeDockSite(DockSite dockSite) {
		EnsureChildrenCompleted(dockSite);

		var xmlLayout = new XmlDockSiteLayout() { SerializationFormat = this.SerializationBehavior };

		// The loop is indexed and checks for null because the collection may hold null entries.
		for (var index = 0; index < dockSite.ToolWindows.Count; index++) {
			var toolWindow = dockSite.ToolWindows[index];
			if (toolWindow != null) {
				var xmlToolWindow = this.SerializeToolWindow(toolWindow);
				if (xmlToolWindow != null)
					xmlLayout.ToolWindows.Add(xmlToolWindow);
			}
		}

		// Cached lazy-load XML for windows that were never created is written out as stored, so
		// those windows survive another save.
		if (this.CanSerializeUnusedLazyLoadData) {
			foreach (var xmlToolWindow in dockSite.GetCachedLazyLoadData<XmlToolWindow>())
				xmlLayout.ToolWindows.Add(xmlToolWindow);
		}

		// Document windows are written only in All mode. In Layout mode only references to them
		// appear inside containers.
		if (this.SerializationBehavior == DockSiteSerializationBehavior.All) {
			for (var index = 0; index < dockSite.DocumentWindows.Count; index++) {
				var documentWindow = dockSite.DocumentWindows[index];
				if (documentWindow != null) {
					var xmlDocumentWindow = this.SerializeDocumentWindow(documentWindow);
					if (xmlDocumentWindow != null)
						xmlLayout.DocumentWindows.Add(xmlDocumentWindow);
				}
			}

			if (this.CanSerializeUnusedLazyLoadData) {
				foreach (var xmlDocumentWindow in dockSite.GetCachedLazyLoadData<XmlDocumentWindow>())
					xmlLayout.DocumentWindows.Add(xmlDocumentWindow);
			}
		}

		if (dockSite.PrimaryDockHost != null) {
			xmlLayout.Content = this.SerializeContent(dockSite.PrimaryDockHost.Child);
			xmlLayout.AutoHideContainers = this.SerializeAutoHideContainers(dockSite.PrimaryDockHost);
		}

		foreach (var dockHost in dockSite.GetOrderedFloatingDockHosts()) {
			var xmlDockHost = this.SerializeDockHost(dockHost);
			if (xmlDockHost != null)
				xmlLayout.DockHosts.Add(xmlDockHost);
		}

		this.RaiseObjectSerialized(new ItemSerializationEventArgs(dockSite, xmlLayout));
		return xmlLayout;
	}

	/// <summary>
	/// Serializes a <see cref="DocumentWindow"/>.
	/// </summary>
	/// <param name="item">The source <see cref="DocumentWindow"/>.</param>
	/// <returns>A <see cref="XmlDocumentWindow"/>.</returns>
	private XmlDocumentWindow? SerializeDocumentWindow(DocumentWindow item) {
		// This repeats the mode check, so a call from any path still writes no document window
		// outside All mode.
		if (this.SerializationBehavior != DockSiteSerializationBehavior.All)
			return null;

		if (!item.CanSerialize)
			return null;

		var xmlItem = new XmlDocumentWindow();
		xmlItem.Serialize(item);
		
		this.RaiseObjectSerialized(new ItemSerializationEventArgs(item, xmlItem));

		return xmlItem;
	}
	
	/// <summary>
	/// Serializes a <see cref="DocumentWindow"/>.
	/// </summary>
	/// <param name="item">The source <see cref="DocumentWindow"/>.</param>
	/// <returns>A <see cref="XmlDocumentWindowReference"/>.</returns>
	private XmlDocumentWindowReference? SerializeDocumentWindowReference(DocumentWindow item) {
		if (!item.CanSerialize)
			return null;

		var xmlItem = new XmlDocumentWindowReference();
		xmlItem.Serialize(item);
		
		this.RaiseObjectSerialized(new ItemSerializationEventArgs(item, xmlItem));

		return xmlItem;
	}
	
	/// <summary>
	/// Serializes a <see cref="SplitContainer"/>.
	/// </summary>
	/// <param name="splitContainer">The source <see cref="SplitContainer"/>.</param>
	/// <returns>A <see cref="XmlSplitContainer"/>.</returns>
	private XmlSplitContainer SerializeSplitContainer(SplitContainer splitContainer) {
		var xmlSplitContainer = new XmlSplitContainer();
		xmlSplitContainer.Serialize(splitContainer);

		foreach (var content in splitContainer.Children) {
			var xmlContent = this.SerializeContent(content);
			if (xmlContent != null)
				xmlSplitContainer.Children.Add(xmlContent);
		}
			
		this.RaiseObjectSerialized(new ItemSerializationEventArgs(splitContainer, xmlSplitContainer));
		
		return xmlSplitContainer;
	}

	/// <summary>
	/// Serializes a <see cref="StandardMdiHost"/>.
	/// </summary>
	/// <param name="standardMdiHost">The source <see cref="StandardMdiHost"/>.</param>
	/// <returns>A <see cref="XmlStandardMdiHost"/>.</returns>
	private XmlStandardMdiHost SerializeStandardMdiHost(StandardMdiHost standardMdiHost) {
		var xmlStandardMdiHost = new XmlStandardMdiHost() {
			AreWindowsMaximized = standardMdiHost.AreWindowsMaximized,
		};

		foreach (var window in standardMdiHost.Windows) {
			switch (window) {
				case ToolWindow toolWindow: {
					var xmlToolWindowReference = this.SerializeToolWindowReference(toolWindow);
					if (xmlToolWindowReference == null)
						continue;

					xmlStandardMdiHost.Children.Add(xmlToolWindowReference);
					break;
				}
				case DocumentWindow documentWindow: {
					var xmlDocumentWindowReference = this.SerializeDocumentWindowReference(documentWindow);
					if (xmlDocumentWindowReference != null)
						xmlStandardMdiHost.Children.Add(xmlDocumentWindowReference);
					break;
				}
			}
		}
	
		this.RaiseObjectSerialized(new ItemSerializationEventArgs(standardMdiHost, xmlStandardMdiHost));
		
		return xmlStandardMdiHost;
	}
	
	/// <summary>
	/// Serializes a <see cref="TabbedMdiContainer"/>.
	/// </summary>
	/// <param name="dockingWindowContainer">The source <see cref="TabbedMdiContainer"/>.</param>
	/// <returns>A <see cref="XmlTabbedMdiContainer"/>.</returns>
	private XmlTabbedMdiContainer SerializeTabbedMdiContainer(TabbedMdiContainer dockingWindowContainer) {
		var xmlTabbedMdiContainer = new XmlTabbedMdiContainer();
		xmlTabbedMdiContainer.Serialize(dockingWindowContainer);

		foreach (var item in dockingWindowContainer.GetWindowItems()) {
			switch (item) {
				case ToolWindow toolWindow: {
					var xmlToolWindowReference = this.SerializeToolWindowReference(toolWindow);
					if (xmlToolWindowReference == null)
						continue;
					
					xmlTabbedMdiContainer.Children.Add(xmlToolWindowReference);
					break;
				}
				case DocumentWindow documentWindow: {
					var xmlDocumentWindowReference = this.SerializeDocumentWindowReference(documentWindow);
					if (xmlDocumentWindowReference == null)
						continue;
					
					xmlTabbedMdiContainer.Children.Add(xmlDocumentWindowReference);
					break;
				}
				case DockingWindowBreadcrumb breadcrumb: {
					var docSite = dockingWindowContainer.DockSite;
					// A breadcrumb is kept only if it has an id and that id resolves to a live
					// tool or document window, or, when unused lazy data is saved, to cached data
					// of any kind. Without this check, stale placeholders would build up across
					// saves.
					if (docSite != null && breadcrumb.UniqueId != Guid.Empty && (docSite.ToolWindows.Any(x => x?.UniqueId == breadcrumb.UniqueId) || docSite.DocumentWindows.Any(x => x?.UniqueId == breadcrumb.UniqueId) || (this.CanSerializeUnusedLazyLoadData && docSite.HasCachedLazyLoadData(breadcrumb.UniqueId, null)))) {
						var xmlItem = this.SerializeDockingWindowBreadcrumb(breadcrumb);
						if (xmlItem != null)
							xmlTabbedMdiContainer.Children.Add(xmlItem);
					}
					break;
				}
			}
		}

		// Guid.Empty means no tab was selected. On load, a reference with an empty id never
		// matches, so no tab is selected from the file.
		xmlTabbedMdiContainer.SelectedWindowUniqueId = dockingWindowContainer.SelectedWindow?.UniqueId ?? Guid.Empty;
		
		this.RaiseObjectSerialized(new ItemSerializationEventArgs(dockingWindowContainer, xmlTabbedMdiContainer));

		return xmlTabbedMdiContainer;
	}

	/// <summary>
	/// Serializes a <see cref="TabbedMdiHost"/>.
	/// </summary>
	/// <param name="tabbedMdiHost">The source <see cref="TabbedMdiHost"/>.</param>
	/// <returns>A <see cref="XmlTabbedMdiHost"/>.</returns>
	private XmlTabbedMdiHost SerializeTabbedMdiHost(TabbedMdiHost tabbedMdiHost) {
		var xmlTabbedMdiHost = new XmlTabbedMdiHost();

		var xmlContent = this.SerializeContent(tabbedMdiHost.Child);
		if (xmlContent != null)
			xmlTabbedMdiHost.Content = xmlContent;
			
		this.RaiseObjectSerialized(new ItemSerializationEventArgs(tabbedMdiHost, xmlTabbedMdiHost));
		
		return xmlTabbedMdiHost;
	}

	/// <summary>
	/// Serializes a <see cref="ToolWindow"/>.
	/// </summary>
	/// <param name="item">The source <see cref="ToolWindow"/>.</param>
	/// <returns>A <see cref="XmlToolWindow"/>.</returns>
	private XmlToolWindow? SerializeToolWindow(ToolWindow item) {
		if (!item.CanSerialize)
			return null;
		
		var xmlItem = new XmlToolWindow();
		xmlItem.Serialize(item);
		
		this.RaiseObjectSerialized(new ItemSerializationEventArgs(item, xmlItem));
		return xmlItem;
	}
	
	/// <summary>
	/// Serializes a <see cref="ToolWindowContainer"/>.
	/// </summary>
	/// <param name="item">The <see cref="ToolWindowContainer"/>.</param>
	/// <returns>The new <see cref="XmlToolWindowContainer"/>.</returns>
	private XmlToolWindowContainer SerializeToolWindowContainer(ToolWindowContainer item) {
		var xmlItem = new XmlToolWindowContainer();
		xmlItem.Serialize(item);

		foreach (var window in item.GetWindowItems()) {
			switch (window) {
				case ToolWindow toolWindow: {
					var xmlToolWindowReference = this.SerializeToolWindowReference(toolWindow);
					if (xmlToolWindowReference == null)
						continue;
					
					xmlItem.Children.Add(xmlToolWindowReference);
					break;
				}
				case DockingWindowBreadcrumb breadcrumb:
					var docSite = item.DockSite;
					// This is the same breadcrumb filter as for tabbed containers, but limited to
					// tool windows and to lazy data of the Tool kind, because tool containers hold
					// only tool windows.
					if (docSite != null && breadcrumb.UniqueId != Guid.Empty && (docSite.ToolWindows.Any(x => x?.UniqueId == breadcrumb.UniqueId) || (this.CanSerializeUnusedLazyLoadData && docSite.HasCachedLazyLoadData(breadcrumb.UniqueId, DockingWindowItemKind.Tool)))) {
						var xmlItem2 = this.SerializeDockingWindowBreadcrumb(breadcrumb);
						if (xmlItem2 != null)
							xmlItem.Children.Add(xmlItem2);
					}
					break;
			}
		}

		xmlItem.SelectedWindowUniqueId = item.SelectedWindow?.UniqueId ?? Guid.Empty;
		
		this.RaiseObjectSerialized(new ItemSerializationEventArgs(item, xmlItem));
		
		return xmlItem;
	}

	/// <summary>
	/// Serializes a <see cref="ToolWindow"/>.
	/// </summary>
	/// <param name="item">The source <see cref="ToolWindow"/>.</param>
	/// <returns>A <see cref="XmlToolWindowReference"/>.</returns>
	private XmlToolWindowReference? SerializeToolWindowReference(ToolWindow item) {
		if (!item.CanSerialize)
			return null;
		
		var xmlItem = new XmlToolWindowReference();
		xmlItem.Serialize(item);
		
		this.RaiseObjectSerialized(new ItemSerializationEventArgs(item, xmlItem));
		return xmlItem;
	}
	
	/// <summary>
	/// Serializes a <see cref="Workspace"/>.
	/// </summary>
	/// <param name="workspace">The source <see cref="Workspace"/>.</param>
	/// <returns>A <see cref="XmlWorkspace"/>.</returns>
	private XmlWorkspace SerializeWorkspace(Workspace workspace) {
		var xmlWorkspace = new XmlWorkspace();
		xmlWorkspace.Serialize(workspace);

		xmlWorkspace.Content = this.SerializeContent(workspace.GetContent());

		this.RaiseObjectSerialized(new ItemSerializationEventArgs(workspace, xmlWorkspace));
		return xmlWorkspace;
	}

	/// <summary>
	/// Sets the auto-hide containers of a <see cref="DockHost"/> from an <see cref="XmlAutoHideContainers"/>.
	/// </summary>
	/// <param name="dockSite">The <see cref="DockSite"/>.</param>
	/// <param name="xmlLayout">The <see cref="XmlDockSiteLayout"/>.</param>
	/// <param name="dockHost">The <see cref="DockHost"/>.</param>
	/// <param name="xmlAutoHideContainers">The source <see cref="XmlAutoHideContainers"/>.</param>
	private void DeserializeAutoHideContainers(DockSite dockSite, XmlDockSiteLayout xmlLayout, DockHost dockHost, XmlAutoHideContainers xmlAutoHideContainers) {
		foreach (XmlAutoHideTabStrip xmlAutoHideTabStrip in xmlAutoHideContainers.Children) {
			var containers = new ToolWindowContainerCollection();
			foreach (XmlToolWindowContainer xmlToolWindowContainer in xmlAutoHideTabStrip.Children) {
				var toolWindowContainer = this.DeserializeToolWindowContainer(dockSite, xmlLayout, dockHost, xmlToolWindowContainer, DockingWindowState.AutoHide);
				if (toolWindowContainer != null) {
					var items = toolWindowContainer.GetWindowItems();
					// Auto-hide containers that end up with no window items are dropped, so empty
					// auto-hide tabs are not created.
					if (items != null && items.Count > 0)
						containers.Add(toolWindowContainer);
				}
			}

			// A placement outside the four sides is ignored, and the containers built for it are
			// discarded.
			switch (xmlAutoHideTabStrip.Placement) {
				case Dock.Left:
					dockHost.AutoHideLeftContainers.AddRange(containers);
					break;
				case Dock.Top:
					dockHost.AutoHideTopContainers.AddRange(containers);
					break;
				case Dock.Right:
					dockHost.AutoHideRightContainers.AddRange(containers);
					break;
				case Dock.Bottom:
					dockHost.AutoHideBottomContainers.AddRange(containers);
					break;
			}
		}

		this.RaiseObjectDeserialized(new ItemSerializationEventArgs(dockHost, xmlAutoHideContainers));
	}

	/// <summary>
	/// Sets the members of a <see cref="DockSite"/> from an <see cref="XmlDockSiteLayout"/>.
	/// </summary>
	/// <param name="dockSite">The <see cref="DockSite"/> to store the layout information in.</param>
	/// <param name="xmlLayout">The source <see cref="XmlDockSiteLayout"/>.</param>
	private void PopulateDockSite(DockSite dockSite, XmlDockSiteLayout xmlLayout) {
		IEnumerable<DockingWindow>? activationDockingWindows = null;

		var activeWindow = dockSite.ActiveWindow;
		if (activeWindow != null) {
			// Capture the window(s) that may need to be activated after deserialization to help prevent popup flashing
			var wasFocusWithin = activeWindow.IsFocusWithin();
			if (!wasFocusWithin) {
				var activeDockHost = ElementTreeHelper.GetParent(activeWindow) as DockHost;
				if (activeDockHost?.DockSite == dockSite)
					wasFocusWithin = true;
			}

			if (wasFocusWithin)
				activationDockingWindows = ArrangementHelper.GetNodes<DockingWindow>(dockSite, null).OrderByDescending(x => x.GetNode().LastActiveDateTime).Select(x => x.GetNode());
		}
		
		// Ensure content controls are all loaded to prevent a whole bunch of unnecessary notifications and events (e.g. DockingWindow.DockStateChanged is raised once per floating dock host, and then again during final deserialization)
		EnsureChildrenCompleted(dockSite);

		DockLayoutEngine? layoutEngine = null;
		try {
			// The deserializing flag and the core bulk-change scope are reset in the finally
			// block, so an exception part way through cannot leave the site stuck in either state.
			dockSite.SetIsLayoutDeserializing(true);
			
			// Snapshot of document windows open before the load, taken only in All mode. Every
			// window the layout names is removed from it, so the ones left over were open but are
			// not in the layout.
			var untouchedDocumentWindows = this.SerializationBehavior == DockSiteSerializationBehavior.All ? dockSite.DocumentWindows.Where(dw => dw.IsCurrentlyOpen).ToList() : null;
			
			// Bulk changes treat document windows as fully managed when either the stored layout
			// or this serializer uses All.
			var serializingAllDocumentWindows = xmlLayout.SerializationFormat == DockSiteSerializationBehavior.All || this.SerializationBehavior == DockSiteSerializationBehavior.All;
			
			dockSite.BeginBulkDockingWindowChanges(serializingAllDocumentWindows);

			layoutEngine = dockSite.LayoutService;
			layoutEngine.BeginBulkDockingWindowChanges(serializingAllDocumentWindows, false);
			
			// Populate any non-content-related docking windows
			foreach (var xmlToolWindow in xmlLayout.ToolWindows) {
				var toolWindow = this.GetDockingWindow(dockSite.ToolWindows, xmlToolWindow);
				// Window lookup order is SerializationId first, then Name. A window is created
				// only in AutoCreate mode and only when neither match finds one.
				if (toolWindow == null && this.ToolWindowDeserializationBehavior == DockingWindowDeserializationBehavior.AutoCreate) 
					toolWindow = xmlToolWindow.GetNewWindow() as ToolWindow;
				var eventArgs = new DockingWindowDeserializingEventArgs(toolWindow, xmlToolWindow);
				this.RaiseDockingWindowDeserializing(eventArgs);
				// Event handlers may replace or clear the window. Whatever they leave in
				// eventArgs.Window wins, and a non-tool result becomes null.
				toolWindow = eventArgs.Window as ToolWindow;
				
				if (toolWindow != null) {
					if (!dockSite.ToolWindows.Contains(toolWindow))
						dockSite.ToolWindows.Add(toolWindow);
					this.DeserializeToolWindow(xmlToolWindow, toolWindow);
				}
			else if (this.ToolWindowDeserializationBehavior == DockingWindowDeserializationBehavior.LazyLoad)
				dockSite.CacheLazyLoadXmlWindow(xmlToolWindow);
			}

			foreach (var xmlDocumentWindow in xmlLayout.DocumentWindows) {
				var documentWindow = this.GetDockingWindow(dockSite.DocumentWindows, xmlDocumentWindow);
				if (documentWindow == null && this.DocumentWindowDeserializationBehavior == DockingWindowDeserializationBehavior.AutoCreate) 
					documentWindow = xmlDocumentWindow.GetNewWindow() as DocumentWindow;
				var eventArgs = new DockingWindowDeserializingEventArgs(documentWindow, xmlDocumentWindow);
				this.RaiseDockingWindowDeserializing(eventArgs);
				documentWindow = eventArgs.Window as DocumentWindow;
				
				if (documentWindow != null) {
					if (!dockSite.DocumentWindows.Contains(documentWindow))
						dockSite.DocumentWindows.Add(documentWindow);
					// A document window named by the layout is no longer "untouched", so the
					// cleanup pass after the rebuild leaves it alone.
					untouchedDocumentWindows?.Remove(documentWindow);
					this.DeserializeDocumentWindow(xmlDocumentWindow, documentWindow);
				}
			else if (this.DocumentWindowDeserializationBehavior == DockingWindowDeserializationBehavior.LazyLoad)
				dockSite.CacheLazyLoadXmlWindow(xmlDocumentWindow);
			}
			
			// The primary dock host is where the majority of the dock layout XML is stored
			var primaryDockHost = dockSite.PrimaryDockHost;
			if (primaryDockHost != null) {
				if (xmlLayout.AutoHideContainers != null)
					this.DeserializeAutoHideContainers(dockSite, xmlLayout, primaryDockHost, xmlLayout.AutoHideContainers);

				if (xmlLayout.Content != null)
					primaryDockHost.Child = this.DeserializeContent(dockSite, xmlLayout, primaryDockHost, primaryDockHost.Workspace, primaryDockHost.GetMdiHost(), xmlLayout.Content) as Control;

				// When a Layout-format file has an MDI host, tool windows that were open as
				// documents are reopened in the primary host. The check on IsOpen skips any that
				// the content pass already placed.
				// 'Layout' (a name the enum never had) is ToolWindowsOnly.
				if (xmlLayout.SerializationFormat == DockSiteSerializationBehavior.ToolWindowsOnly && primaryDockHost.GetMdiHost() != null) {
					foreach (var xmlToolWindow in xmlLayout.ToolWindows) {
						if (!xmlToolWindow.IsOpen || xmlToolWindow.State != DockingWindowState.Document)
							continue;
						
						var toolWindow = this.GetDockingWindow(dockSite.ToolWindows, xmlToolWindow);
						if (toolWindow != null && !toolWindow.IsOpen)
							layoutEngine!.Restore(toolWindow, primaryDockHost, DockingWindowState.Document);
					}
				}
			}
			
			// Floating hosts get rising fake activation times, one second apart, starting a day in
			// the past. For example, three hosts get now-1d, now-1d+1s and now-1d+2s, so the
			// stored order is kept and they still rank older than any real activation.
			var fakeLastActiveDateTime = DateTime.Now.AddDays(-1);
			foreach (var xmlDockHost in xmlLayout.DockHosts) {
				this.DeserializeDockHost(dockSite, xmlLayout, xmlDockHost, fakeLastActiveDateTime);
				fakeLastActiveDateTime = fakeLastActiveDateTime.AddSeconds(1);
			}
			
			if (untouchedDocumentWindows != null) {
				var areDocWindowsDestroyedOnClose = dockSite.AreDocumentWindowsDestroyedOnClose;
				
				// If we are keeping existing windows open, then we need to forcibly open any that are not in the layout
				foreach (var documentWindow in untouchedDocumentWindows) {
					// The window is still open, meaning the rebuild placed it somewhere, so it
					// needs no action.
					if (documentWindow.IsCurrentlyOpen)
						continue;

					// A window missing from the layout is reopened as a document in the primary
					// host when keeping is allowed. Otherwise it is destroyed only if the site
					// destroys document windows on close; in any other case it stays closed.
					if (this.CanKeepExistingDocumentWindowsOpen) {
						layoutEngine!.Restore(documentWindow, dockSite.PrimaryDockHost, DockingWindowState.Document);
					} else if (areDocWindowsDestroyedOnClose) {
						layoutEngine!.HideAndDestroy(documentWindow);
					}
				}
			}

			// Per-window and per-floating-host updates run while the deserializing flag is still
			// set, before the finally block clears it.
			foreach (var window in dockSite.GetAllDockingWindows())
				window.UpdateAfterLayoutDeserialization();

			foreach (var floatingDockHost in dockSite.FloatingDockHosts)
				floatingDockHost.UpdateAfterLayoutDeserialization(false);
		} finally {
			dockSite.SetIsLayoutDeserializing(false);
			layoutEngine?.EndBulkDockingWindowChanges();
		}

		// Restore active window
		activationDockingWindows?.FirstOrDefault(x => x.IsCurrentlyOpen && x.IsSelected)?.Activate(true);
		
		this.RaiseObjectDeserialized(new ItemSerializationEventArgs(dockSite, xmlLayout));
	}

	/// <summary>
	/// Sets the members of a <see cref="DocumentWindow"/> from an <see cref="XmlDocumentWindow"/>.
	/// </summary>
	/// <param name="xmlItem">The source <see cref="XmlDocumentWindow"/>.</param>
	/// <param name="item">The <see cref="DocumentWindow"/> to store the information in.</param>
	private void DeserializeDocumentWindow(XmlDocumentWindow xmlItem, DocumentWindow item) {
		xmlItem.Deserialize(item);
		this.RaiseObjectDeserialized(new ItemSerializationEventArgs(item, xmlItem));
	}
	
	/// <summary>
	/// Serializes the content of an <see cref="XmlSplitContainer"/>.
	/// </summary>
	/// <param name="dockSite">The <see cref="DockSite"/>.</param>
	/// <param name="xmlLayout">The <see cref="XmlDockSiteLayout"/>.</param>
	/// <param name="dockHost">The <see cref="DockHost"/>.</param>
	/// <param name="workspace">The <see cref="Workspace"/>.</param>
	/// <param name="mdiHost">The MDI host.</param>
	/// <param name="xmlObject">The <see cref="XmlObjectBase"/>>.</param>
	/// <returns>A <see cref="object"/>.</returns>
	private object? DeserializeContent(DockSite dockSite, XmlDockSiteLayout xmlLayout, DockHost dockHost, Workspace? workspace, MdiHostBase? mdiHost, XmlObjectBase? xmlObject) {
		object? result;
		switch (xmlObject) {
			case XmlSplitContainer xmlSplitContainer:
				result = this.DeserializeSplitContainer(dockSite, xmlLayout, dockHost, workspace, mdiHost, xmlSplitContainer);
				break;
			case XmlToolWindowContainer xmlToolWindowContainer:
				result = this.DeserializeToolWindowContainer(dockSite, xmlLayout, dockHost, xmlToolWindowContainer, DockingWindowState.Docked);
				break;
			case XmlWorkspace xmlWorkspace:
				result = this.DeserializeWorkspace(dockSite, xmlLayout, dockHost, workspace, mdiHost, xmlWorkspace);
				break;
			case XmlTabbedMdiHost xmlTabbedMdiHost:
				result = this.DeserializeTabbedMdiHost(dockSite, xmlLayout, dockHost, workspace, mdiHost, xmlTabbedMdiHost);
				break;
			case XmlTabbedMdiContainer xmlTabbedMdiContainer:
				result = this.DeserializeTabbedMdiContainer(dockSite, xmlLayout, dockHost, xmlTabbedMdiContainer);
				break;
			case XmlStandardMdiHost xmlStandardMdiHost:
				result = this.DeserializeStandardMdiHost(dockSite, xmlLayout, workspace, mdiHost, xmlStandardMdiHost);
				break;
			default:
				result = null;
				break;
		}
		
		return result;
	}
	
	/// <summary>
	/// Sets the members of a <see cref="SplitContainer"/> from an <see cref="XmlSplitContainer"/>.
	/// </summary>
	/// <param name="dockSite">The <see cref="DockSite"/>.</param>
	/// <param name="xmlLayout">The <see cref="XmlDockSiteLayout"/>.</param>
	/// <param name="dockHost">The <see cref="DockHost"/>.</param>
	/// <param name="workspace">The <see cref="Workspace"/>.</param>
	/// <param name="mdiHost">The MDI host.</param>
	/// <param name="xmlSplitContainer">The source <see cref="XmlSplitContainer"/>.</param>
	/// <returns>The new <see cref="SplitContainer"/>.</returns>
	private SplitContainer DeserializeSplitContainer(DockSite dockSite, XmlDockSiteLayout xmlLayout, DockHost dockHost, Workspace? workspace, MdiHostBase? mdiHost, XmlSplitContainer xmlSplitContainer) {
		var result = new SplitContainer();
		xmlSplitContainer.Deserialize(result);
		
		foreach (var xmlContent in xmlSplitContainer.Children) {
			var content = this.DeserializeContent(dockSite, xmlLayout, dockHost, workspace, mdiHost, xmlContent) as Control;
			if (content != null)
				result.Children.Add(content);
		}

		this.RaiseObjectDeserialized(new ItemSerializationEventArgs(result, xmlSplitContainer));
		return result;
	}

	/// <summary>
	/// Sets the members of a <see cref="StandardMdiHost"/> from an <see cref="XmlStandardMdiHost"/>.
	/// </summary>
	/// <param name="dockSite">The <see cref="DockSite"/>.</param>
	/// <param name="xmlLayout">The <see cref="XmlDockSiteLayout"/>.</param>
	/// <param name="workspace">The <see cref="Workspace"/>.</param>
	/// <param name="mdiHost">The MDI host.</param>
	/// <param name="xmlStandardMdiHost">The source <see cref="XmlStandardMdiHost"/>.</param>
	/// <returns>The new <see cref="StandardMdiHost"/>.</returns>
	private StandardMdiHost DeserializeStandardMdiHost(DockSite dockSite, XmlDockSiteLayout xmlLayout, Workspace? workspace, MdiHostBase? mdiHost, XmlStandardMdiHost xmlStandardMdiHost) {
		StandardMdiHost? standardMdiHost = mdiHost as StandardMdiHost;
		if (standardMdiHost == null) {
			// When no MDI host is supplied, the site's own MDI host is cloned for a floating host
			// so its settings carry over; if that fails, a default host is made.
			if (dockSite.DockWindowMdiHost is StandardMdiHost)
				standardMdiHost = dockSite.DockWindowMdiHost.CloneForFloatingDockHost() as StandardMdiHost;
			standardMdiHost ??= new StandardMdiHost();
			
			// `IsAutoCascadeEnabled` should be reset in case desired layout does not persist this property (in which case last value would be used)
			standardMdiHost.IsAutoCascadeEnabled = false;
		}
		else {
			// An existing MDI host is detached from the workspace before reuse, so it is not
			// parented twice.
			if (workspace != null && workspace.GetContent() == mdiHost)
				workspace.SetContent(null);
		}

		// A HashSet drops duplicate references, so each window is added to the host only once.
		var standardMdiHostWindows = new HashSet<DockingWindow>();
		foreach (var xmlChild in xmlStandardMdiHost.Children) {
			switch (xmlChild) {
				case XmlToolWindowReference xmlToolWindowReference: {
					if (this.GetContent(dockSite, xmlLayout, xmlToolWindowReference) is ToolWindow toolWindow) 
						standardMdiHostWindows.Add(toolWindow);
					break;
				}
				case XmlDocumentWindowReference xmlDocumentWindowReference: {
					if (this.GetContent(dockSite, xmlLayout, xmlDocumentWindowReference) is DocumentWindow documentWindow) 
						standardMdiHostWindows.Add(documentWindow);
					break;
				}
			}
		}

		if (standardMdiHostWindows.Count > 0) {
			// Suspend display visibility to prevent visibility changed flickering
			dockSite.SuspendWindowVisibility(standardMdiHostWindows);

			// Add windows NOW to ensure proper ActualWidth values are used when cascading
			foreach (var window in standardMdiHostWindows)
				standardMdiHost.Windows.Add(window);

			// Re-show window
			dockSite.ResumeWindowVisibility(standardMdiHostWindows);
		}

		this.RaiseObjectDeserialized(new ItemSerializationEventArgs(standardMdiHost, xmlStandardMdiHost));

		// Set maximization AFTER adding the windows so they won't be insanely large when maximizing
		standardMdiHost.AreWindowsMaximized = xmlStandardMdiHost.AreWindowsMaximized;

		return standardMdiHost;
	}

	/// <summary>
	/// Sets the members of a <see cref="TabbedMdiContainer"/> from an <see cref="XmlTabbedMdiContainer"/>.
	/// </summary>
	/// <param name="dockSite">The <see cref="DockSite"/>.</param>
	/// <param name="xmlLayout">The <see cref="XmlDockSiteLayout"/>.</param>
	/// <param name="dockHost">The <see cref="DockHost"/>.</param>
	/// <param name="xmlTabbedMdiContainer">The source <see cref="XmlTabbedMdiContainer"/>.</param>
	/// <returns>The new or updated <see cref="TabbedMdiContainer"/>.</returns>
	private TabbedMdiContainer DeserializeTabbedMdiContainer(DockSite dockSite, XmlDockSiteLayout xmlLayout, DockHost dockHost, XmlTabbedMdiContainer xmlTabbedMdiContainer) {
		var tabbedMdiContainer = dockSite.GetOrCreateTabbedMdiContainer(dockHost);
		xmlTabbedMdiContainer.Deserialize(tabbedMdiContainer);
		
		// Add and activate contained dock windows
		var windowsToAdd = new HashSet<DockingWindow>();
		foreach (var xmlChild in xmlTabbedMdiContainer.Children) {
			switch (xmlChild) {
				case XmlToolWindowReference xmlToolWindowReference: {
					if (this.GetContent(dockSite, xmlLayout, xmlToolWindowReference) is ToolWindow content) {
						// A window that is already open cannot be moved into the tab set. Handlers
						// must not open windows while the load is running.
						if (content.IsOpen)
							throw new ArgumentException($"The docking window '{content.Title}' was already opened in the middle of a layout deserialization, which is not allowed.  When programmatically adding a docking window during layout deserialization, do not open or activate it until after deserialization completes.");
						
						windowsToAdd.Add(content);
					}
					break;
				}
				case XmlDocumentWindowReference xmlDocumentWindowReference: {
					if (this.GetContent(dockSite, xmlLayout, xmlDocumentWindowReference) is DocumentWindow content) {
						if (content.IsOpen)
							throw new ArgumentException($"The docking window '{content.Title}' was already opened in the middle of a layout deserialization, which is not allowed.  When programmatically adding a docking window during layout deserialization, do not open or activate it until after deserialization completes.");
						
						windowsToAdd.Add(content);
					}
					break;
				}
			}
		}

		// Suspend display visibility to prevent visibility changed flickering
		if (windowsToAdd.Count > 0)
			dockSite.SuspendWindowVisibility(windowsToAdd);
		
		try {
			tabbedMdiContainer.SetIsDeserializingLayout(true);
			foreach (var xmlChild in xmlTabbedMdiContainer.Children) {
				switch (xmlChild) {
					case XmlToolWindowReference xmlToolWindowReference: {
						var content = this.GetContent(dockSite, xmlLayout, xmlToolWindowReference);
						if (content is ToolWindow toolWindow) {
							tabbedMdiContainer.Windows.Add(toolWindow);
							// Select the correct tab
							if (xmlToolWindowReference.UniqueId != Guid.Empty && xmlToolWindowReference.UniqueId == xmlTabbedMdiContainer.SelectedWindowUniqueId)
								tabbedMdiContainer.SelectedWindow = toolWindow;
						}
						else if (content is DockingWindowBreadcrumb breadcrumb)
							tabbedMdiContainer.AddBreadcrumb(breadcrumb);
						break;
					}
					case XmlDocumentWindowReference xmlDocumentWindowReference: {
						var content = this.GetContent(dockSite, xmlLayout, xmlDocumentWindowReference);
						if (content is DocumentWindow documentWindow) {
							tabbedMdiContainer.Windows.Add(documentWindow);
							// Select the correct tab
							if (xmlDocumentWindowReference.UniqueId != Guid.Empty && xmlDocumentWindowReference.UniqueId == xmlTabbedMdiContainer.SelectedWindowUniqueId)
								tabbedMdiContainer.SelectedWindow = documentWindow;
						}
						else if (content is DockingWindowBreadcrumb breadcrumb)
							tabbedMdiContainer.AddBreadcrumb(breadcrumb);
						break;
					}
					case XmlDockingWindowBreadcrumb xmlDockingWindowBreadcrumb: {
						var breadcrumb = this.DeserializeDockingWindowBreadcrumb(dockSite, xmlDockingWindowBreadcrumb);
						if (breadcrumb != null)
							tabbedMdiContainer.AddBreadcrumb(breadcrumb);
						break;
					}
				}
			}
		}
		finally {
			tabbedMdiContainer.SetIsDeserializingLayout(false);
		}

		if (windowsToAdd.Count > 0) 
			dockSite.ResumeWindowVisibility(windowsToAdd);

		this.RaiseObjectDeserialized(new ItemSerializationEventArgs(tabbedMdiContainer, xmlTabbedMdiContainer));
		return tabbedMdiContainer;
	}

	/// <summary>
	/// Sets the members of a <see cref="TabbedMdiHost"/> from an <see cref="XmlTabbedMdiHost"/>.
	/// </summary>
	/// <param name="dockSite">The <see cref="DockSite"/>.</param>
	/// <param name="xmlLayout">The <see cref="XmlDockSiteLayout"/>.</param>
	/// <param name="dockHost">The <see cref="DockHost"/>.</param>
	/// <param name="workspace">The <see cref="Workspace"/>.</param>
	/// <param name="mdiHost">The MDI host.</param>
	/// <param name="xmlTabbedMdiHost">The source <see cref="XmlTabbedMdiHost"/>.</param>
	/// <returns>The new or updated <see cref="TabbedMdiHost"/>.</returns>
	private TabbedMdiHost DeserializeTabbedMdiHost(DockSite dockSite, XmlDockSiteLayout xmlLayout, DockHost dockHost, Workspace? workspace, MdiHostBase? mdiHost, XmlTabbedMdiHost xmlTabbedMdiHost) {
		TabbedMdiHost? tabbedMdiHost = mdiHost as TabbedMdiHost;
		if (tabbedMdiHost == null) {
			if (dockSite.DockWindowMdiHost is TabbedMdiHost)
				tabbedMdiHost = dockSite.DockWindowMdiHost.CloneForFloatingDockHost() as TabbedMdiHost;
			tabbedMdiHost ??= new TabbedMdiHost();
		}
		else {
			if (workspace != null && workspace.GetContent() == mdiHost)
				workspace.SetContent(null);
		}

		if (xmlTabbedMdiHost.Content != null)
			tabbedMdiHost.Child = this.DeserializeContent(dockSite, xmlLayout, dockHost, workspace, mdiHost, xmlTabbedMdiHost.Content) as Control;
		
		this.RaiseObjectDeserialized(new ItemSerializationEventArgs(tabbedMdiHost, xmlTabbedMdiHost));
		
		return tabbedMdiHost;
	}

	/// <summary>
	/// Sets the members of a <see cref="ToolWindow"/> from an <see cref="XmlToolWindow"/>.
	/// </summary>
	/// <param name="xmlItem">The source <see cref="XmlToolWindow"/>.</param>
	/// <param name="item">The <see cref="ToolWindow"/> to store the information in.</param>
	private void DeserializeToolWindow(XmlToolWindow xmlItem, ToolWindow item) {
		xmlItem.Deserialize(item);
		this.RaiseObjectDeserialized(new ItemSerializationEventArgs(item, xmlItem));
	}

	/// <summary>
	/// Sets the members of a <see cref="ToolWindowContainer"/> from an <see cref="XmlToolWindowContainer"/>.
	/// </summary>
	/// <param name="dockSite">The <see cref="DockSite"/>.</param>
	/// <param name="xmlLayout">The <see cref="XmlDockSiteLayout"/>.</param>
	/// <param name="dockHost">The <see cref="DockHost"/>.</param>
	/// <param name="xmlToolWindowContainer">The source <see cref="XmlToolWindowContainer"/>.</param>
	/// <param name="state">The <see cref="DockingWindowState"/> of the container.</param>
	/// <returns>The new or updated <see cref="ToolWindowContainer"/>.</returns>
	private ToolWindowContainer DeserializeToolWindowContainer(DockSite dockSite, XmlDockSiteLayout xmlLayout, DockHost dockHost, XmlToolWindowContainer xmlToolWindowContainer, DockingWindowState state) {
		var toolWindowContainer = dockSite.GetOrCreateToolWindowContainer(dockHost);
		xmlToolWindowContainer.Deserialize(toolWindowContainer);
		// The state is set from the caller, Docked or AutoHide, and overrides any state stored in
		// the XML.
		toolWindowContainer.State = state;

		// Add and activate contained tool windows
		var windowsToAdd = new HashSet<DockingWindow>();
		foreach (var xmlChild in xmlToolWindowContainer.Children) {
			if (xmlChild is XmlToolWindowReference xmlToolWindowReference) {
				if (this.GetContent(dockSite, xmlLayout, xmlToolWindowReference) is ToolWindow content) 
					windowsToAdd.Add(content);
			}
		}
		
		// Suspend display visibility to prevent visibility changed flickering
		if (windowsToAdd.Count > 0)
			dockSite.SuspendWindowVisibility(windowsToAdd);

		try {
			toolWindowContainer.SetIsDeserializingLayout(true);
			foreach (var xmlChild in xmlToolWindowContainer.Children) {
				switch (xmlChild) {
					case XmlToolWindowReference xmlToolWindowReference: {
						var content = this.GetContent(dockSite, xmlLayout, xmlToolWindowReference);
						if (content is ToolWindow toolWindow) {
							toolWindowContainer.Windows.Add(toolWindow);
							// Select the correct tab
							if (xmlToolWindowReference.UniqueId != Guid.Empty && xmlToolWindowReference.UniqueId == xmlToolWindowContainer.SelectedWindowUniqueId)
								toolWindowContainer.SelectedWindow = toolWindow;
						}
						else if (content is DockingWindowBreadcrumb breadcrumb)
							toolWindowContainer.AddBreadcrumb(breadcrumb);
						break;
					}
					case XmlDockingWindowBreadcrumb xmlDockingWindowBreadcrumb: {
						var breadcrumb = this.DeserializeDockingWindowBreadcrumb(dockSite, xmlDockingWindowBreadcrumb);
						if (breadcrumb != null)
							toolWindowContainer.AddBreadcrumb(breadcrumb);
						break;
					}
				}
			}
		}
		finally {
			toolWindowContainer.SetIsDeserializingLayout(false);
		}

		if (windowsToAdd.Count > 0)
			dockSite.ResumeWindowVisibility(windowsToAdd);

		this.RaiseObjectDeserialized(new ItemSerializationEventArgs(toolWindowContainer, xmlToolWindowContainer));
		return toolWindowContainer;
	}

	/// <summary>
	/// Sets the members of a <see cref="Workspace"/> from an <see cref="XmlWorkspace"/>.
	/// </summary>
	/// <param name="dockSite">The <see cref="DockSite"/>.</param>
	/// <param name="xmlLayout">The <see cref="XmlDockSiteLayout"/>.</param>
	/// <param name="dockHost">The <see cref="DockHost"/>.</param>
	/// <param name="existingWorkspace">The <see cref="Workspace"/>.</param>
	/// <param name="mdiHost">The MDI host.</param>
	/// <param name="xmlWorkspace">The source <see cref="XmlWorkspace"/>.</param>
	/// <returns>The new or updated <see cref="Workspace"/>.</returns>
	private Workspace? DeserializeWorkspace(DockSite dockSite, XmlDockSiteLayout xmlLayout, DockHost dockHost, Workspace? existingWorkspace, MdiHostBase? mdiHost, XmlWorkspace xmlWorkspace) {
		var workspace = existingWorkspace;

		// In All mode the workspace is rebuilt. Non-MDI content already in it is kept as a
		// fallback when the XML content deserializes to null.
		if (this.SerializationBehavior == DockSiteSerializationBehavior.All) {
			object? oldContent = null;
			if (workspace != null) {
				if (!(workspace.Content is MdiHostBase))
					oldContent = workspace.Content;
				RemoveWorkspace(dockHost, workspace, true);
			}
			else
				workspace = dockSite.CreateWorkspace();

			xmlWorkspace.Deserialize(workspace);
			// existingWorkspace is passed rather than workspace, so a newly created workspace is
			// not treated as the parent to detach from.
			workspace.Content = this.DeserializeContent(dockSite, xmlLayout, dockHost, existingWorkspace, mdiHost, xmlWorkspace.Content) ?? oldContent;
		}
		else {
			// In Layout mode there is nothing to restore without an existing workspace. Only its
			// MDI tree is patched in place, and the content is kept.
			if (workspace == null)
				return null;
			
			try {
				// The removing flag is set around detaching, so the dock host can tell this
				// removal apart from a user action. The finally block clears it even if detaching
				// throws.
				dockHost.SetIsRemovingWorkspace(true);
				RemoveWorkspace(dockHost, workspace, false);
			}
			finally {
				dockHost.SetIsRemovingWorkspace(false);
			}
			
			xmlWorkspace.Deserialize(workspace);

			if (mdiHost is { Kind: MdiKind.Tabbed }) {
				if (xmlWorkspace.Content is XmlTabbedMdiHost xmlTabbedMdiHost)
					this.RestoreTabbedMdiHost(dockSite, xmlLayout, dockHost, mdiHost as TabbedMdiHost, xmlTabbedMdiHost);
			}
			
			this.RaiseObjectDeserialized(new ItemSerializationEventArgs(workspace, xmlWorkspace));
		}

		return workspace;
	}

	/// <summary>
	/// Removes a <see cref="Workspace"/> from its parent within a <see cref="DockHost"/>.
	/// </summary>
	/// <param name="dockHost">The <see cref="DockHost"/>.</param>
	/// <param name="workspace">The <see cref="Workspace"/> to remove.</param>
	/// <param name="clearContent">Whether to clear the content of the <see cref="Workspace"/>.</param>
	private static void RemoveWorkspace(DockHost dockHost, Workspace? workspace, bool clearContent) {
		if (workspace == null)
			return;

		if (dockHost.Child == workspace) {
			dockHost.Child = null;
		}
		else {
			var parentInfo = SplitContainer.GetParentSplitContainer(workspace);
			// Removal is tried in order: as the dock host's child, then through the split
			// container that holds it, then through a Panel parent. Any other visual parent throws
			// instead of leaving the workspace attached.
			if (parentInfo?.Item1?.Children.Contains(workspace) == true) {
				parentInfo.Item1.Children.Remove(workspace);
			}
			else {
				var visualParent = workspace.GetVisualParent();
				if (visualParent is Panel panel)
					panel.Children.Remove(workspace);
				else if (visualParent != null)
					throw new ArgumentException($"Unable to remove the Workspace from parent '{visualParent}'.");
			}
		}

		if (clearContent) {
			// Both content and template are cleared, and layout is updated, so the old visual tree
			// is torn down before new content is set.
			workspace.ClearValue(ContentControl.ContentProperty);
			workspace.ClearValue(ContentControl.ContentTemplateProperty);
			workspace.UpdateLayout();
		}
	}

	/// <summary>
	/// Gets a <see cref="DockingWindow"/> matching the information in an <see cref="XmlDockingWindow"/>.
	/// </summary>
	/// <param name="windows">The <see cref="DockingWindowCollection{T}"/>s to search.</param>
	/// <param name="xmlWindow">The source <see cref="XmlDockingWindow"/>.</param>
	/// <returns>The matching <see cref="DockingWindow"/> or <c>null</c>.</returns>
	private T? GetDockingWindow<T>(IEnumerable<T> windows, XmlDockingWindow xmlWindow) where T : DockingWindow {
		T? dockingWindow = null;
		if (!string.IsNullOrWhiteSpace(xmlWindow.SerializationId))
			dockingWindow = windows.FirstOrDefault(x => ((DockingWindow)x)?.SerializationId == xmlWindow.SerializationId);
		if (dockingWindow == null && !string.IsNullOrWhiteSpace(xmlWindow.Name))
			dockingWindow = windows.FirstOrDefault(x => ((Control)x)?.Name == xmlWindow.Name);
		return dockingWindow;
	}
	
	/// <summary>
	/// Restores an <see cref="XmlWindow"/> into a <see cref="IDockingWindowContainer"/>.
	/// </summary>
	/// <param name="dockSite">The <see cref="DockSite"/>.</param>
	/// <param name="xmlLayout">The <see cref="XmlDockSiteLayout"/>.</param>
	/// <param name="dockHost">The <see cref="DockHost"/>.</param>
	/// <param name="existingControl">The existing <see cref="Control"/> with the same type as the wrapper property.</param>
	/// <param name="xmlObject">The source object to restore.</param>
	private void RestoreContent(DockSite dockSite, XmlDockSiteLayout xmlLayout, DockHost dockHost, Control? existingControl, XmlObjectBase? xmlObject) {
		switch (xmlObject) {
			case XmlSplitContainer xmlSplitObject:
				this.RestoreSplitContainer(dockSite, xmlLayout, dockHost, existingControl as SplitContainer, xmlSplitObject);
				return;
			case XmlTabbedMdiContainer xmlMdiObject:
				this.RestoreTabbedMdiContainer(dockSite, xmlLayout, existingControl as TabbedMdiContainer, xmlMdiObject);
				return;
		}
	}
	
	/// <summary>
	/// Restores an <see cref="XmlSplitContainer"/> into a <see cref="IDockingWindowContainer"/>.
	/// </summary>
	/// <param name="dockSite">The <see cref="DockSite"/>.</param>
	/// <param name="xmlLayout">The <see cref="XmlDockSiteLayout"/>.</param>
	/// <param name="dockHost">The <see cref="DockHost"/>.</param>
	/// <param name="obj">The existing <see cref="SplitContainer"/>.</param>
	/// <param name="xmlObject">The source <see cref="XmlSplitContainer"/>.</param>
	private void RestoreSplitContainer(DockSite dockSite, XmlDockSiteLayout xmlLayout, DockHost dockHost, SplitContainer? obj, XmlSplitContainer xmlObject) {
		if (obj == null)
			return;
		
		// Restore existing member containers
		var count = Math.Min(obj.Children.Count, xmlObject.Children.Count);
		for (var index = 0; index < count; index++) 
			this.RestoreContent(dockSite, xmlLayout, dockHost, obj.Children[index], xmlObject.Children[index]);
		
		// Deserialize new member containers
		for (var index = obj.Children.Count; index < xmlObject.Children.Count; index++) {
			if (this.DeserializeContent(dockSite, xmlLayout, dockHost, null, null, xmlObject.Children[index]) is Control item)
				obj.Children.Add(item);
		}

		this.RaiseObjectDeserialized(new ItemSerializationEventArgs(obj, xmlObject));
	}
	
	/// <summary>
	/// Restores an <see cref="XmlTabbedMdiContainer"/> into a <see cref="IDockingWindowContainer"/>.
	/// </summary>
	/// <param name="dockSite">The <see cref="DockSite"/>.</param>
	/// <param name="xmlLayout">The <see cref="XmlDockSiteLayout"/>.</param>
	/// <param name="obj">The existing <see cref="TabbedMdiContainer"/>.</param>
	/// <param name="xmlObject">The source <see cref="XmlTabbedMdiContainer"/>.</param>
	private void RestoreTabbedMdiContainer(DockSite dockSite, XmlDockSiteLayout xmlLayout, TabbedMdiContainer? obj, XmlTabbedMdiContainer xmlObject) {
		if (obj == null)
			return;
		
		// Remove docking windows from the layout that are already in the existing mdi container
		var addWindows = new Dictionary<ToolWindow,int>();
		ToolWindow? selectedToolWindow = null;
		var index = 0;
		foreach (var xmlChild in xmlObject.Children) {
			if (xmlChild is XmlToolWindowReference xmlToolWindowReference) {
				// Only tool windows recorded as open Document windows take part. Their position
				// counts toward the insert index, as do document references.
				var xmlToolWindow = xmlLayout.ToolWindows.FirstOrDefault(w => w.UniqueId == xmlToolWindowReference.UniqueId);
				if (xmlToolWindow?.IsOpen == true && xmlToolWindow.State == DockingWindowState.Document) {
					// If is open, then it may be fine to leave open...
					var toolWindow = this.GetDockingWindow(dockSite.ToolWindows, xmlToolWindow);
					// A window that is already open is left where it is; only closed ones are
					// reinserted.
					if (toolWindow != null && !toolWindow.IsOpen) {
						addWindows.Add(toolWindow, index);
						// Select the correct tab
						if (xmlToolWindowReference.UniqueId != Guid.Empty && xmlToolWindowReference.UniqueId == xmlObject.SelectedWindowUniqueId)
							selectedToolWindow = toolWindow;
					}
						
					index++;
				}
			}
			else if (xmlChild is XmlDocumentWindowReference) {
				index++;
			}
		}

		// Add the lost windows back into the layout now
		if (addWindows.Count > 0) {
			// Suspend display visibility to prevent visibility changed flickering
			dockSite.SuspendWindowVisibility(addWindows.Keys);

			try {
				obj.SetIsDeserializingLayout(null);
				foreach (var windowAndIndex in addWindows) {
					var (window, origIndex) = windowAndIndex;
					// The index is clamped to the current count so Insert cannot go out of range.
					// For example, with 2 windows and a stored index of 5, it inserts at 2.
					var realIndex = Math.Min(obj.Windows.Count, origIndex);
					obj.Windows.Insert(realIndex, window);
				}

				if (selectedToolWindow != null) 
					obj.SelectedWindow = selectedToolWindow;
			}
			finally {
				obj.SetIsDeserializingLayout(false);
			}
			
			dockSite.ResumeWindowVisibility(addWindows.Keys);

			this.RaiseObjectDeserialized(new ItemSerializationEventArgs(obj, xmlObject));
		}
	}
	
	/// <summary>
	/// Restores an <see cref="XmlTabbedMdiHost"/> into a <see cref="IDockingWindowContainer"/>.
	/// </summary>
	/// <param name="dockSite">The <see cref="DockSite"/>.</param>
	/// <param name="xmlLayout">The <see cref="XmlDockSiteLayout"/>.</param>
	/// <param name="dockHost">The <see cref="DockHost"/>.</param>
	/// <param name="mdiHost">The existing <see cref="TabbedMdiHost"/>.</param>
	/// <param name="xmlMdiHost">The source <see cref="XmlObjectBase"/>.</param>
	private void RestoreTabbedMdiHost(DockSite dockSite, XmlDockSiteLayout xmlLayout, DockHost dockHost, TabbedMdiHost? mdiHost, XmlTabbedMdiHost xmlMdiHost) {
		if (mdiHost == null)
			return;
		
		if (xmlMdiHost.Content != null) 
			this.RestoreContent(dockSite, xmlLayout, dockHost, mdiHost.Child, xmlMdiHost.Content);
			
		this.RaiseObjectDeserialized(new ItemSerializationEventArgs(mdiHost, xmlMdiHost));
	}

	/// <summary>
	/// Gets a <see cref="DockingWindow"/> from an <see cref="XmlToolWindowReference"/>.
	/// </summary>
	/// <param name="dockSite">The <see cref="DockSite"/>.</param>
	/// <param name="xmlLayout">The <see cref="XmlDockSiteLayout"/>.</param>
	/// <param name="xmlToolWindowReference">The source <see cref="XmlToolWindowReference"/>.</param>
	/// <returns>A <see cref="DockingWindow"/>.</returns>
	private object? GetContent(DockSite dockSite, XmlDockSiteLayout xmlLayout, XmlToolWindowReference xmlToolWindowReference) {
		if (xmlToolWindowReference.UniqueId == Guid.Empty)
			return null;
		
		object? content = dockSite.ToolWindows.FirstOrDefault(x => x?.UniqueId == xmlToolWindowReference.UniqueId);
		// An id with no live window becomes a breadcrumb placeholder that keeps the docked size
		// from the stored window XML, so the slot survives until that window appears.
		if (content == null) {
			// Create a fake docking window and break out... it probably already has been deserialized
			var breadcrumb = new DockingWindowBreadcrumb() { UniqueId = xmlToolWindowReference.UniqueId };
			var xmlDockingWindow = xmlLayout?.ToolWindows.FirstOrDefault(x => x.UniqueId == xmlToolWindowReference.UniqueId);
			if (xmlDockingWindow != null)
				breadcrumb.ContainerDockedSize = xmlDockingWindow.ContainerDockedSize;
			content = breadcrumb;
		}
		
		this.RaiseObjectDeserialized(new ItemSerializationEventArgs(content, xmlToolWindowReference));
		return content;
	}
	
	/// <summary>
	/// Gets a <see cref="DockingWindow"/> from an <see cref="XmlDocumentWindowReference"/>.
	/// </summary>
	/// <param name="dockSite">The <see cref="DockSite"/>.</param>
	/// <param name="xmlLayout">The <see cref="XmlDockSiteLayout"/>.</param>
	/// <param name="xmlDocumentWindowReference">The source <see cref="XmlDocumentWindowReference"/>.</param>
	/// <returns>A <see cref="DockingWindow"/>.</returns>
	private object? GetContent(DockSite dockSite, XmlDockSiteLayout xmlLayout, XmlDocumentWindowReference xmlDocumentWindowReference) {
		if (xmlDocumentWindowReference.UniqueId == Guid.Empty)
			return null;
		
		// Layout mode never resolves document references, so documents are not placed into
		// containers from a layout-only load.
		// 'Layout' (a name the enum never had) is ToolWindowsOnly: reuse the workspace and MDI host.
		if (this.SerializationBehavior == DockSiteSerializationBehavior.ToolWindowsOnly)
			return null;
		
		object? content = dockSite.DocumentWindows.FirstOrDefault(dw => dw?.UniqueId == xmlDocumentWindowReference.UniqueId);
		if (content == null) {
			// Create a fake docking window and break out... it probably already has been deserialized
			var breadcrumb = new DockingWindowBreadcrumb() { UniqueId = xmlDocumentWindowReference.UniqueId };
			var xmlDockingWindow = xmlLayout?.DocumentWindows.FirstOrDefault(x => x.UniqueId == xmlDocumentWindowReference.UniqueId);
			if (xmlDockingWindow != null)
				breadcrumb.ContainerDockedSize = xmlDockingWindow.ContainerDockedSize;
			content = breadcrumb;
		}
		
		this.RaiseObjectDeserialized(new ItemSerializationEventArgs(content, xmlDocumentWindowReference));

		return content;
	}
	
	/// <summary>
	/// Sets the members of a <see cref="DockHost"/> from an <see cref="XmlDockHost"/>.
	/// </summary>
	/// <param name="dockSite">The <see cref="DockSite"/>.</param>
	/// <param name="xmlLayout">The <see cref="XmlDockSiteLayout"/>.</param>
	/// <param name="xmlDockHost">The source <see cref="XmlDockHost"/>.</param>
	/// <param name="lastActiveDateTime">Given host's last active date/time.</param>
	private void DeserializeDockHost(DockSite dockSite, XmlDockSiteLayout xmlLayout, XmlDockHost xmlDockHost, DateTime lastActiveDateTime) {
		var dockHost = dockSite.GetOrCreateDockHost(xmlDockHost.UniqueId);
		xmlDockHost.Deserialize(dockHost);

		dockHost.SetLastActiveDateTime(lastActiveDateTime);

		// Deserialize auto-hide containers so that the content will fill the dock host space
		if (xmlDockHost.AutoHideContainers != null)
			this.DeserializeAutoHideContainers(dockSite, xmlLayout!, dockHost, xmlDockHost.AutoHideContainers);
		
		if (xmlDockHost.Content != null) {
			// The existing workspace and MDI host are reused only in Layout mode. In All mode the
			// content is built new.
			// 'Layout' (never an enum member) is ToolWindowsOnly.
			var workspace = this.SerializationBehavior == DockSiteSerializationBehavior.ToolWindowsOnly ? dockHost.Workspace : null;
			var mdiHost = this.SerializationBehavior == DockSiteSerializationBehavior.ToolWindowsOnly ? dockHost.GetMdiHost() : null;
			dockHost.Child = this.DeserializeContent(dockSite, xmlLayout, dockHost, workspace, mdiHost, xmlDockHost.Content) as Control;
		}
		
		// Remove any placeholders that aren't actually used after deserialization
		dockHost.Cleanup();
		// After cleanup, an empty floating host is kept only if a placeholder in it could still be
		// filled, through an element factory or cached lazy data. Otherwise it is destroyed.
		if (dockHost.IsEmpty) {
			var dockSiteEmptyAfterCleanup = true;
			foreach (var placeholder in ArrangementHelper.GetNodes<DockingWindowBreadcrumb>(dockHost, null)) {
				if (dockSite.FindElementFactory(placeholder.GetNode().UniqueId) == null && !dockSite.HasCachedLazyLoadData(placeholder.GetNode().UniqueId, null))
					continue;

				dockSiteEmptyAfterCleanup = false;
				break;
			}

			if (dockSiteEmptyAfterCleanup) {
				// The dock host has nothing left that could be restored into it, so destroy it
				dockSite.DestroyFloatingDockHost(dockHost);
			}
			
			return;
		}
		
		this.RaiseObjectDeserialized(new ItemSerializationEventArgs(dockHost, xmlDockHost));

		// The floating host is shown only when the site itself is visible, so a hidden site does
		// not open floating windows.
		if (((Visual)dockSite).IsVisible)
			dockHost.ShowWindow(false);
	}

	/// <summary>
	/// Sets the members of a <see cref="DockingWindowBreadcrumb"/> from an <see cref="XmlDockingWindowBreadcrumb"/>.
	/// </summary>
	/// <param name="dockSite">The <see cref="DockSite"/>.</param>
	/// <param name="xmlItem">The source <see cref="XmlDockingWindowBreadcrumb"/>.</param>
	/// <returns>.The new <see cref="DockingWindowBreadcrumb"/>.</returns>
	private DockingWindowBreadcrumb? DeserializeDockingWindowBreadcrumb(DockSite dockSite, XmlDockingWindowBreadcrumb xmlItem) {
		// A breadcrumb with an empty id cannot be matched to any window, so it is skipped.
		if (xmlItem.UniqueId == Guid.Empty)
			return null;

		var item = new DockingWindowBreadcrumb();
		xmlItem.Deserialize(item);
		
		this.RaiseObjectDeserialized(new ItemSerializationEventArgs(item, xmlItem));
		return item;
	}
}
