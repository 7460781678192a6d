// Namespaces that files of this part import and from which nothing unresolved is taken
// (MainFormViewDesigner.cs: Atom.Settings; ViewPrintPreviewDesigner.cs: Atom.Windows and
// Microsoft.Reporting.WinForms). Each holds no public type.

namespace Atom.Settings
{
    internal static class SettingsNamespace
    {
    }
}

namespace Atom.Windows
{
    internal static class WindowsNamespace
    {
    }
}

namespace Microsoft.Reporting.WinForms
{
    internal static class ReportingWinFormsNamespace
    {
    }
}
