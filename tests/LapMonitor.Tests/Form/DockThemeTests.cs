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
      var (form, panel, content) = ShowDocument();
      using var shown = form;

      Assert.Equal( DockState.Document, content.DockState );
      Assert.True( content.Visible );
      Assert.Same( content, panel.ActiveDocument );
      form.Close();
    }

    /// <summary>
    /// A middle click closes a tab on the button's release, not its press: under Mono the release
    /// must reach the strip, which goes with the pane's last tab.
    /// </summary>
    [Fact]
    public void MiddleClickClosesTabOnRelease()
    {
      var (form, _, content) = ShowDocument();
      using var shown = form;
      var strip = content.Pane.Controls.OfType<DockPaneStripBase>().Single();
      var click = new MouseEventArgs( MouseButtons.Middle, 1, 5, 5, 0 );
      var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;

      typeof( Control ).GetMethod( "OnMouseDown", flags ).Invoke( strip, [click] );
      Assert.False( content.IsDisposed );
      typeof( Control ).GetMethod( "OnMouseUp", flags ).Invoke( strip, [click] );
      Assert.True( content.IsDisposed );
      form.Close();
    }

    /// <summary>
    /// Three tabs, the third selected: a middle click closes the second one and leaves the third
    /// selected.
    /// </summary>
    [Fact]
    public void MiddleClickOnAnotherTabKeepsTheSelectedTab()
    {
      var (form, panel, content) = ShowDocument();
      using var shown = form;
      new DockContent { Text = "Two" }.Show( panel, DockState.Document );
      new DockContent { Text = "Three" }.Show( panel, DockState.Document );
      var pane = content.Pane;
      var (second, third) = (pane.DisplayingContents[1], pane.DisplayingContents[2]);
      pane.ActiveContent = third;
      Application.DoEvents();

      MouseOnTab( pane.Controls.OfType<DockPaneStripBase>().Single(), "OnMouseUp", MouseButtons.Middle, second );
      Assert.True( ( (Control)second ).IsDisposed );
      Assert.Same( third, pane.ActiveContent );
      form.Close();
    }

    /// <summary>
    /// The tab strip is drawn again when its tabs change, so a closed document's tab goes from it.
    /// </summary>
    [Fact]
    public void ClosingDocumentRedrawsTabStrip()
    {
      var (form, panel, content) = ShowDocument();
      using var shown = form;
      var other = new DockContent { Text = "Other" };
      other.Show( panel, DockState.Document );
      Application.DoEvents();
      var strip = content.Pane.Controls.OfType<DockPaneStripBase>().Single();
      bool invalidated = false;
      strip.Invalidated += ( s, e ) => invalidated = true;

      other.Close();
      Assert.True( invalidated );
      form.Close();
    }

    /// <summary>
    /// The mouse's press or release (the strip's handler of that name) on the tab of the content.
    /// </summary>
    public static void MouseOnTab( DockPaneStripBase strip, string handler, MouseButtons button, IDockContent content )
    {
      var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
      var hitTest = strip.GetType().GetMethod( "HitTest", flags, null, [typeof( System.Drawing.Point )], null );
      int index = content.DockHandler.Pane.DisplayingContents.IndexOf( content );
      int x = Enumerable.Range( 0, strip.Width ).First( i => (int)hitTest.Invoke( strip, [new System.Drawing.Point( i, 5 )] ) == index ) + 2;
      typeof( Control ).GetMethod( handler, flags ).Invoke( strip, [new MouseEventArgs( button, 1, x, 5, 0 )] );
    }

    /// <summary>
    /// A form holding a DockPanel themed with VS2026LightTheme, with one content docked as a document.
    /// </summary>
    private static (System.Windows.Forms.Form, DockPanel, DockContent) ShowDocument()
    {
      var form = new System.Windows.Forms.Form { IsMdiContainer = true, Width = 400, Height = 300 };
      var panel = new DockPanel { Dock = DockStyle.Fill, Theme = new VS2026LightTheme(), DocumentStyle = DocumentStyle.DockingWindow };
      form.Controls.Add( panel );
      form.Show();
      var content = new DockContent { Text = "Doc" };
      content.Show( panel, DockState.Document );
      Application.DoEvents();
      return (form, panel, content);
    }
  }
}
