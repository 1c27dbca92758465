// The docking files assume these namespaces (spec 012 section 8); the suite's list comes from <SuiteUsings>.
// QuaneniaSoftware.Internal stays out: both it and the public namespace hold a DockingMenuEventArgs.
global using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
global using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
global using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization;

// Names of dropped twins and of types that stand under several names (spec 012 section 3.1): each points at the kept definition.
global using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
