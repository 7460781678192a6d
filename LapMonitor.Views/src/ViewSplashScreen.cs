/*
 * Shows a borderless window, centred on the screen and kept out of the taskbar, with the
 * application name in large bold text. Below the name is a message line that LoadingMessage reads
 * and replaces.
 */
using System.Drawing;
using System.Windows.Forms;
using Atom.Mvp;
using Atom.Mvp.Form;
using LapMonitor.StaticData;

namespace LapMonitor.Views
{
    /// <summary>
    /// The splash screen shown while the program starts (AppWinBase.DisplaySplashScreen): the
    /// application name and the loading message, for PresenterSplashScreen.
    /// </summary>
    public class ViewSplashScreen : ViewWin<IPresenter>, Atom.Mvp.Form.Lib.IViewSplashScreen, LapMonitor.IViews.IViewSplashScreen
    {
        private readonly Label labelMessage;

        public ViewSplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            Size = new Size(420, 160);
            Text = LocalRes.AppName;
            // Uses the form's own font family at 20 points bold.
            var labelName = new Label { Dock = DockStyle.Fill, Text = LocalRes.AppName, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(Font.FontFamily, 20f, FontStyle.Bold) };
            labelMessage = new Label { Dock = DockStyle.Bottom, Height = 40, TextAlign = ContentAlignment.MiddleCenter };
            // labelMessage is added last, so it is docked first and takes the bottom 40 pixels.
            // The Fill label gets the rest.
            Controls.Add(labelName);
            Controls.Add(labelMessage);
        }

        public string LoadingMessage
        {
            get { return labelMessage.Text; }
            // Refresh repaints the label at once, so the new text shows even while the message
            // loop is not running.
            set { labelMessage.Text = value; labelMessage.Refresh(); }
        }
    }
}
