// The namespaces the docking files assume; the suite's list comes from <SuiteUsings>.
// QuaneniaSoftware.Internal stays out: both it and the public namespace hold a DockingMenuEventArgs.
global using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
global using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
global using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization;
global using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
