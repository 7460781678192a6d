using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using WeifenLuo.WinFormsUI.Docking;

namespace Atom.Mvp.Form.Themes
{
    /// <summary>
    /// The docking pieces a DockPanelSuite 3.1.1 theme must hand to the DockPanel (only the pane
    /// and float-window factories have defaults there). Plain and flat: a caption bar with the
    /// pane's text, a tab strip with one text tab per content, thin splitters, and an empty
    /// auto-hide strip. Drag indicators and outline are empty (a drag in
    /// DockPanels using these themes offer no drop targets).
    /// </summary>
    internal static class VS2026ThemeParts
    {
        public static void Fill(DockPanelExtender extender)
        {
            extender.DockWindowFactory = new DockWindowFactory();
            extender.DockPaneCaptionFactory = new DockPaneCaptionFactory();
            extender.DockPaneStripFactory = new DockPaneStripFactory();
            extender.AutoHideStripFactory = new AutoHideStripFactory();
            extender.AutoHideWindowFactory = new AutoHideWindowFactory();
            extender.DockPaneSplitterControlFactory = new DockPaneSplitterControlFactory();
            extender.WindowSplitterControlFactory = new WindowSplitterControlFactory();
            extender.PaneIndicatorFactory = new PaneIndicatorFactory();
            extender.PanelIndicatorFactory = new PanelIndicatorFactory();
            extender.DockOutlineFactory = new DockOutlineFactory();
            extender.DockIndicatorFactory = new DockIndicatorFactory();
        }

        private sealed class DockWindowFactory : DockPanelExtender.IDockWindowFactory
        {
            public DockWindow CreateDockWindow(DockPanel dockPanel, DockState dockState) => new FlatDockWindow(dockPanel, dockState);
        }

        private sealed class FlatDockWindow : DockWindow
        {
            public FlatDockWindow(DockPanel dockPanel, DockState dockState) : base(dockPanel, dockState)
            {
            }
        }

        private sealed class DockPaneCaptionFactory : DockPanelExtender.IDockPaneCaptionFactory
        {
            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) => new FlatCaption(pane);
        }

        private sealed class FlatCaption : DockPaneCaptionBase
        {
            public FlatCaption(DockPane pane) : base(pane)
            {
            }

            protected override int MeasureHeight() => Font.Height + 6;

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                var palette = DockPane.DockPanel.Theme.ColorPalette;
                bool active = DockPane.IsActivated;
                var back = active ? palette.ToolWindowCaptionActive.Background : palette.ToolWindowCaptionInactive.Background;
                var text = active ? palette.ToolWindowCaptionActive.Text : palette.ToolWindowCaptionInactive.Text;
                using (var brush = new SolidBrush(back))
                {
                    e.Graphics.FillRectangle(brush, ClientRectangle);
                }
                TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, ClientRectangle, text,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }

        private sealed class DockPaneStripFactory : DockPanelExtender.IDockPaneStripFactory
        {
            public DockPaneStripBase CreateDockPaneStrip(DockPane pane) => new FlatStrip(pane);
        }

        /// <summary>
        /// Tabs side by side, each as wide as its text; a click activates the tab's content.
        /// </summary>
        private sealed class FlatStrip : DockPaneStripBase
        {
            public FlatStrip(DockPane pane) : base(pane)
            {
            }

            protected override int MeasureHeight() => Font.Height + 8;

            /// <summary>The pane calls it when its tabs or its active tab change: the strip is drawn anew.</summary>
            protected override void OnRefreshChanges() => Invalidate();

            protected override void EnsureTabVisible(IDockContent content)
            {
            }

            protected override int HitTest(Point point)
            {
                for (int i = 0; i < Tabs.Count; i++)
                {
                    if (GetTabBounds(Tabs[i]).Contains(point))
                    {
                        return i;
                    }
                }
                return -1;
            }

            public override GraphicsPath GetOutline(int index)
            {
                var path = new GraphicsPath();
                Rectangle bounds = index >= 0 && index < Tabs.Count ? GetTabBounds(Tabs[index]) : ClientRectangle;
                path.AddRectangle(RectangleToScreen(bounds));
                return path;
            }

            protected override Rectangle GetTabBounds(Tab tab)
            {
                int x = 0;
                foreach (Tab each in Tabs)
                {
                    int width = TextRenderer.MeasureText(each.Content.DockHandler.TabText ?? string.Empty, Font).Width + 12;
                    if (each == tab)
                    {
                        return new Rectangle(x, 0, width, Height);
                    }
                    x += width;
                }
                return Rectangle.Empty;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                var palette = DockPane.DockPanel.Theme.ColorPalette;
                using (var back = new SolidBrush(palette.MainWindowActive.Background))
                {
                    e.Graphics.FillRectangle(back, ClientRectangle);
                }
                foreach (Tab tab in Tabs)
                {
                    bool selected = tab.Content == DockPane.ActiveContent;
                    Color background = selected ? palette.TabSelectedActive.Background : palette.TabUnselected.Background;
                    Color text = selected ? palette.TabSelectedActive.Text : palette.TabUnselected.Text;
                    Rectangle bounds = GetTabBounds(tab);
                    using (var brush = new SolidBrush(background))
                    {
                        e.Graphics.FillRectangle(brush, bounds);
                    }
                    TextRenderer.DrawText(e.Graphics, tab.Content.DockHandler.TabText, Font, bounds, text,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                }
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                // The base closes a tab on the middle button's press. When that was the pane's last
                // tab the strip goes with it, and Mono drops the release sent to its gone window:
                // the middle button then stays down for Mono and menus and toolbars take no click.
                // The tab closes on the release instead.
                if (e.Button == MouseButtons.Middle)
                {
                    return;
                }
                base.OnMouseDown(e);
                int index = HitTest(e.Location);
                if (index >= 0)
                {
                    DockPane.ActiveContent = Tabs[index].Content;
                }
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                int index = HitTest(e.Location);
                if (e.Button == MouseButtons.Middle && index >= 0)
                {
                    // The library then selects the tab left of the closed one; a closed tab that was
                    // not the selected one leaves the selected tab as it was.
                    IDockContent selected = DockPane.ActiveContent;
                    TryCloseTab(index);
                    if (DockPane.Contents.Contains(selected))
                    {
                        DockPane.ActiveContent = selected;
                    }
                }
            }
        }

        private sealed class AutoHideStripFactory : DockPanelExtender.IAutoHideStripFactory
        {
            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) => new FlatAutoHideStrip(panel);
        }

        /// <summary>
        /// Auto-hidden contents are not offered as tabs: the strip takes no room. The DockPanel
        /// lays the strip over its whole area and clips it by Region, which Mono does not apply
        /// to a child window: the strip stays hidden so it does not cover the docked contents.
        /// </summary>
        private sealed class FlatAutoHideStrip : AutoHideStripBase
        {
            public FlatAutoHideStrip(DockPanel panel) : base(panel)
            {
                Visible = false;
            }

            protected override int MeasureHeight() => 0;

            protected override IDockContent HitTest(Point point) => null;

            protected override Rectangle GetTabBounds(Tab tab) => Rectangle.Empty;
        }

        private sealed class AutoHideWindowFactory : DockPanelExtender.IAutoHideWindowFactory
        {
            public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) => new DockPanel.AutoHideWindowControl(panel);
        }

        private sealed class DockPaneSplitterControlFactory : DockPanelExtender.IDockPaneSplitterControlFactory
        {
            public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) => new DockPane.SplitterControlBase(pane);
        }

        private sealed class WindowSplitterControlFactory : DockPanelExtender.IWindowSplitterControlFactory
        {
            public SplitterBase CreateSplitterControl(ISplitterHost host) => new FlatWindowSplitter(host);
        }

        private sealed class FlatWindowSplitter : SplitterBase
        {
            private readonly ISplitterHost _host;

            public FlatWindowSplitter(ISplitterHost host)
            {
                _host = host;
            }

            protected override int SplitterSize => _host.IsDockWindow ? 4 : 0;

            protected override void StartDrag()
            {
                _host.DockPanel.BeginDrag(_host, _host.DragControl.RectangleToScreen(Bounds));
            }
        }

        // Drag-and-drop docking pieces: DockPanelSuite requires them to be set, they hit nothing
        // and draw nothing (no drop targets are offered).
        private sealed class PaneIndicatorFactory : DockPanelExtender.IPaneIndicatorFactory
        {
            public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) => new NoIndicator();
        }

        private sealed class PanelIndicatorFactory : DockPanelExtender.IPanelIndicatorFactory
        {
            public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) => new NoIndicator();
        }

        private sealed class NoIndicator : Panel, DockPanel.IPaneIndicator, DockPanel.IPanelIndicator
        {
            public NoIndicator()
            {
                Visible = false;
                Size = Size.Empty;
            }

            public DockStyle Status { get; set; }

            public GraphicsPath DisplayingGraphicsPath { get; } = new GraphicsPath();

            public DockStyle HitTest(Point pt) => DockStyle.None;
        }

        private sealed class DockOutlineFactory : DockPanelExtender.IDockOutlineFactory
        {
            public DockOutlineBase CreateDockOutline() => new NoOutline();
        }

        private sealed class NoOutline : DockOutlineBase
        {
            protected override void OnShow()
            {
            }

            protected override void OnClose()
            {
            }
        }

        private sealed class DockIndicatorFactory : DockPanelExtender.IDockIndicatorFactory
        {
            public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler dockDragHandler)
                => new DockPanel.DockDragHandler.DockIndicator(dockDragHandler);
        }
    }
}
