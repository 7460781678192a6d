/*
 * Shows log lines in a dockable window by passing each call to a hosted log control on the UI
 * thread. New lines go through InvokeMethodeAsync, while clearing and background changes go
 * through InvokeMethode. The light and dark theme overrides set the control's day or night
 * background. The control's clear button sends the request back to the presenter.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Atom.Mvp.Form.Controls;
using Atom.Mvp.Form.Themes;

namespace Atom.Mvp.Form.Lib.NLog
{
    public class ViewNLog : ViewDesignNLog, IViewNLog
    {
        #region Champs non publics

        private IContainer components = null;
        /// <summary>
        /// Created in InitializeComponent, so every method here needs the constructor to have run
        /// first.
        /// </summary>
        private LogControl logControl;

        #endregion

        #region Constructeurs

        public ViewNLog()
        {
            InitializeComponent();
        }

        #endregion

        #region Methodes publiques

        /// <summary>
        /// Queued asynchronously so that log lines from other threads do not block the caller.
        /// </summary>
        public void AddNewMessage(DateTime time, string level, string message)
        {
            InvokeMethodeAsync(delegate ()
            {
                logControl.AddNewMessage(time, level, message);
            });
        }

        public void ClearLog()
        {
            // Empties only the control and does not call the presenter, so the listening service
            // is not flushed here.
            InvokeMethode(delegate()
            {
                logControl.ClearLog();
            });
        }

        public void SetBackColor(bool isNightColorMode)
        {
            // True selects the night background, which is the value the dark theme override
            // passes.
            InvokeMethode(delegate ()
            {
                logControl.SetBackColor(isNightColorMode);
            });
        }

        /// <summary>
        /// The base SetTheme runs for every theme; for the light and dark ones it calls the
        /// overrides below, which also set the log's background.
        /// </summary>
        public override void SetTheme(ThemeStyle theme)
        {
            base.SetTheme(theme);
        }
        #endregion

        #region Methodes protegées
        /// <summary>
        /// Light theme uses the day background of the log control.
        /// </summary>
        protected override void SetThemeVS2015Light()
        {
            base.SetThemeVS2015Light();
            logControl.SetBackColor(false);
        }

        protected override void SetThemeVS2015Dark()
        {
            base.SetThemeVS2015Dark();
            logControl.SetBackColor(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Methodes privees

        /// <summary>
        /// Clearing goes through the presenter, which flushes the listening service.
        /// </summary>
        private void OnClickClearButton(object sender, EventArgs e)
        {
            Presenter.ClearLog();
        }

        /// <summary>
        /// Docks the log control to fill the form, both at 565 by 419, and wires its ClearLogEvent
        /// to OnClickClearButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.logControl = new Atom.Mvp.Form.Controls.LogControl();
            this.SuspendLayout();
            // 
            // logControl
            // 
            this.logControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logControl.Location = new System.Drawing.Point(0, 0);
            this.logControl.Margin = new System.Windows.Forms.Padding(0);
            this.logControl.Name = StringTable.Get(484196033);
            this.logControl.Size = new System.Drawing.Size(565, 419);
            this.logControl.TabIndex = 0;
            this.logControl.ClearLogEvent += new System.EventHandler(this.OnClickClearButton);
            // 
            // ViewNLog
            // 
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(565, 419);
            this.Controls.Add(this.logControl);
            this.Name = StringTable.Get(484196018);
            this.TabText = StringTable.Get(484196001);
            this.Text = StringTable.Get(484196001);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
