// Stand-in for DevExpress (not available here): DevExpress.XtraPdfViewer and
// DevExpress.XtraSplashScreen. It only covers the members LapMonitor calls. The PDF viewer shows
// the file name and opens the file with the system viewer on double click; the fluent splash
// screen is a small borderless form with the title, subtitle and footers.
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraPdfViewer
{
    public enum PdfZoomMode
    {
        Custom,
        ActualSize,
        FitToWidth,
        FitToVisible
    }

    public enum PdfNavigationPanePageVisibility
    {
        Default,
        None,
        All
    }

    public enum PdfContentMarginMode
    {
        Static,
        Minimal
    }

    public class PdfViewer : Label
    {
        private string m_documentFilePath;

        public PdfViewer()
        {
            TextAlign = ContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Zoom, navigation pane, margin and ReadOnly settings are only stored in this stub; in
        /// DevExpress they change how the document is shown and whether it can be edited.
        /// </summary>
        public PdfZoomMode ZoomMode { get; set; }
        public PdfNavigationPanePageVisibility NavigationPanePageVisibility { get; set; }
        public PdfContentMarginMode ContentMarginMode { get; set; }
        public int ContentMinMargin { get; set; }
        public bool ReadOnly { get; set; }

        public string DocumentFilePath
        {
            get => m_documentFilePath;
            set
            {
                m_documentFilePath = value;
                Text = value;
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            if (File.Exists(m_documentFilePath))
            {
                Process.Start(Environment.OSVersion.Platform == PlatformID.Unix
                    ? new ProcessStartInfo("xdg-open", "\"" + m_documentFilePath + "\"") { UseShellExecute = false }
                    : new ProcessStartInfo(m_documentFilePath) { UseShellExecute = true });
            }
        }
    }
}

namespace DevExpress.XtraSplashScreen
{
    public enum FluentLoadingIndicatorType
    {
        Dots,
        DotsCircle,
        Ring
    }

    public enum FluentSplashScreenCommand
    {
        UpdateOptions,
        SubscribeToCustomEvents
    }

    public class FluentSplashScreenOptions
    {
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string LeftFooter { get; set; }
        public string RightFooter { get; set; }
        /// <summary>
        /// This stub never reads Opacity and only uses OpacityColor as the form's back colour;
        /// LoadingIndicatorType and the logo image are ignored too, where DevExpress shows a
        /// loading indicator and the logo.
        /// </summary>
        public int Opacity { get; set; } = 255;
        public Color OpacityColor { get; set; }
        public FluentLoadingIndicatorType LoadingIndicatorType { get; set; }
        public ImageOptions LogoImageOptions { get; } = new ImageOptions();
    }

    /// <summary>Shows the splash form on its own UI thread until CloseForm.</summary>
    public class SplashScreenManager
    {
        private static SplashScreenManager s_default;
        private readonly SplashForm m_form;

        private SplashScreenManager(FluentSplashScreenOptions options)
        {
            m_form = new SplashForm(options);
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                m_form.Shown += (s, e) => ready.Set();
                Application.Run(m_form);
                ready.Set();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.Wait(TimeSpan.FromSeconds(5));
        }

        public static SplashScreenManager Default => s_default;

        public static void ShowFluentSplashScreen(FluentSplashScreenOptions options)
        {
            CloseForm(false);
            s_default = new SplashScreenManager(options);
        }

        public static void CloseForm(bool throwExceptionIfAlreadyClosed)
        {
            SplashScreenManager manager = s_default;
            s_default = null;
            if (manager == null)
            {
                if (throwExceptionIfAlreadyClosed)
                {
                    throw new InvalidOperationException("The splash screen is already closed.");
                }
                return;
            }
            manager.Invoke(f => f.Close());
        }

        public void SendCommand(Enum command, object argument)
        {
            // Only UpdateOptions is handled; any other command, such as SubscribeToCustomEvents,
            // is ignored by this stub, while DevExpress acts on it.
            if (command is FluentSplashScreenCommand.UpdateOptions && argument is FluentSplashScreenOptions options)
            {
                Invoke(f => f.ShowOptions(options));
            }
        }

        private void Invoke(Action<SplashForm> action)
        {
            if (m_form.IsHandleCreated && !m_form.IsDisposed)
            {
                try
                {
                    m_form.Invoke(() => action(m_form));
                }
                catch (ObjectDisposedException)
                {
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        private sealed class SplashForm : Form
        {
            private readonly Label m_title = new Label { Dock = DockStyle.Top, Height = 60, Font = new Font(Control.DefaultFont.FontFamily, 18F), TextAlign = ContentAlignment.BottomLeft };
            private readonly Label m_subtitle = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.TopLeft };
            private readonly Label m_leftFooter = new Label { Dock = DockStyle.Left, Width = 240, TextAlign = ContentAlignment.BottomLeft };
            private readonly Label m_rightFooter = new Label { Dock = DockStyle.Right, Width = 240, TextAlign = ContentAlignment.BottomRight };

            internal SplashForm(FluentSplashScreenOptions options)
            {
                FormBorderStyle = FormBorderStyle.None;
                StartPosition = FormStartPosition.CenterScreen;
                ShowInTaskbar = false;
                TopMost = true;
                Size = new Size(520, 260);
                Padding = new System.Windows.Forms.Padding(20);
                var footer = new Panel { Dock = DockStyle.Bottom, Height = 40 };
                footer.Controls.Add(m_leftFooter);
                footer.Controls.Add(m_rightFooter);
                Controls.Add(footer);
                Controls.Add(m_subtitle);
                Controls.Add(m_title);
                ShowOptions(options);
            }

            internal void ShowOptions(FluentSplashScreenOptions options)
            {
                m_title.Text = options.Title;
                m_subtitle.Text = options.Subtitle;
                m_leftFooter.Text = options.LeftFooter;
                m_rightFooter.Text = options.RightFooter;
                if (!options.OpacityColor.IsEmpty)
                {
                    BackColor = options.OpacityColor;
                }
            }
        }
    }
}
