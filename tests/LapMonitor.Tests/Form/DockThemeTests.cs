using System.Windows.Forms;
using Atom.Mvp.Form.Themes;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace LapMonitor.Tests.Form
{
  public class DockThemeTests
  {
    /// <summary>
    /// A DockPanel themed with VS2026LightTheme docks a content as a document and shows it.
    /// </summary>
    [Fact]
    public void ThemedDockPanelShowsDocument()
    {
      using var form = new System.Windows.Forms.Form { IsMdiContainer = true, Width = 400, Height = 300 };
      var panel = new DockPanel { Dock = DockStyle.Fill, Theme = new VS2026LightTheme(), DocumentStyle = DocumentStyle.DockingWindow };
      form.Controls.Add( panel );
      form.Show();
      var content = new DockContent { Text = "Doc" };
      content.Show( panel, DockState.Document );
      Application.DoEvents();

      Assert.Equal( DockState.Document, content.DockState );
      Assert.True( content.Visible );
      Assert.Same( content, panel.ActiveDocument );
      form.Close();
    }
  }
}
