/*
 * Shows log lines in a DevExpress list box, colouring each entry by its level and scrolling to the
 * newest line. Each message is wrapped into a MessageQueue that carries its colour. The list
 * changes are then posted with BeginInvoke onto the thread that owns the list box. The colour is
 * fixed when an entry is created, so SetBackColor changes only the background and later entries.
 * The context menu and keyboard shortcuts clear the list (raising ClearLogEvent first) or copy the
 * selected entries to the clipboard.
 */
using Atom.Core;
using Atom.Mvp.Form.Themes;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows;

namespace Atom.Mvp.Form.Controls
{
    public partial class LogControl : XtraUserControl
    {
        #region Fields

        /// <summary>
        /// Raised only by the context-menu clear, not by a direct ClearLog call.
        /// </summary>
        private EventHandler _clearLogEventHandler;

        /// <summary>
        /// Starts from the theme's colours; SetBackColor overwrites all three.
        /// </summary>
        private Color _defaultColor = ThemeHelper.CurrentThemeForeColor;
        private Color _warnningColor = ThemeHelper.CurrentThemeAttentionColor;
        private Color _errorColor = ThemeHelper.CurrentThemeErrorColor;

        #endregion Fields

        #region Events
        /// <summary>
        /// LogControl에서 로그를 지웠는지 알려주는 이벤트;
        /// ex) 다른 LogData 저장소의 데이터를 지워주기 위해서 사용된다.
        /// </summary>
        public event EventHandler ClearLogEvent
        {
            add
            {
                _clearLogEventHandler = (EventHandler)System.Delegate.Combine(_clearLogEventHandler, value);
            }
            remove
            {
                _clearLogEventHandler = (EventHandler)System.Delegate.Remove(_clearLogEventHandler, value);
            }
        }

        #endregion Events

        #region Constructors

        public LogControl()
        {
            // Must run first so listBox exists before handlers are attached.
            InitializeComponent();
            listBox.BackColor = ThemeHelper.CurrentThemeBackColor;
            // DrawItem applies each entry's stored colour as it is drawn.
            listBox.DrawItem += LogController_DrawItem;
            listBox.KeyDown += ListBox_OnKeyDown;
        }

        #endregion Constructors


        #region Methods

        /// <summary>
        /// AddNewMessage
        /// </summary>
        /// <param name="time"></param>
        /// <param name="level"></param>
        /// <param name="message"></param>
        public void AddNewMessage(DateTime time, string level, string message)
        {
            try
            {
                // HH is a 24-hour clock, so a result looks like "[14:05:09]\tError\tDisk
                // full\r\n".
                string temp = time.ToString("[HH:mm:ss]") + "\t" + level + "\t";
                // Each embedded CRLF gets an underscore in front, e.g. "a\r\nb" becomes "a_\r\nb",
                // and a final CRLF ends the entry.
                temp += message.Replace("\r\n", "_\r\n") + "\r\n";

                // The colour is chosen on the calling thread, before the update is posted.
                var mgQtem = CreateTempMessageQueue(temp, level);

                // The list box is only changed inside this posted delegate; exceptions, including
                // one thrown by BeginInvoke itself, are caught and ignored.
                listBox.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        listBox.BeginUpdate();
                        listBox.Items.Add(mgQtem);                        
                    }
                    finally
                    {
                        listBox.EndUpdate();
                        // Scrolls after EndUpdate so the new item count is in effect.
                        UpdateLogListBox();
                    }
                }));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// AddMessageList
        /// </summary>
        /// <param name="messages"></param>
        public void AddMessageList(List<string> messages)
        {
            if (messages.IsNullOrEmpty())
            {
                return;
            }

            try
            {
                // Builds all entries first so they are added in a single AddRange within one
                // update.
                object[] messageQueue = new object[messages.Count];
                int i = 0;
                foreach (string item in messages)
                {
                    // These lines get no timestamp; the level is taken from a substring in the
                    // text by GetErrorLevel.
                    messageQueue[i] = CreateTempMessageQueue(item.Replace("\r\n", "_\r\n") + "\r\n", GetErrorLevel(item));
                    i++;
                }

                listBox.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        listBox.BeginUpdate();
                        listBox.Items.AddRange(messageQueue);
                    }
                    finally
                    {
                        listBox.EndUpdate();
                        UpdateLogListBox();
                    }
                }));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// ClearLog
        /// </summary>
        public void ClearLog()
        {
            // Runs on the caller's thread with no BeginInvoke and does not raise ClearLogEvent.
            try
            {
                listBox.BeginUpdate();
                listBox.Items.Clear();
            }
            finally
            {
                listBox.EndUpdate();
            }
        }

        /// <summary>
        /// SetBackColor
        /// </summary>
        /// <param name="isNightColorMode"></param>
        public void SetBackColor(bool isNightColorMode)
        {
            // Only the background and the default text colour differ between modes; warnings are
            // always orange and errors always red.
            if (isNightColorMode)
            {
                listBox.BackColor = ColorVS2015Dark.DarkDark;
                _defaultColor = System.Drawing.Color.White;
                _warnningColor = System.Drawing.Color.Orange;
                _errorColor = System.Drawing.Color.Red;
            }
            else
            {
                listBox.BackColor = ColorVS2015Light.LightLight;
                _defaultColor = System.Drawing.Color.Black;
                _warnningColor = System.Drawing.Color.Orange;
                _errorColor = System.Drawing.Color.Red;
            }
        }

        /// <summary>
        /// ClearLogTSMenuItem_2_Click
        /// </summary>
        private void ClearLogTSMenuItem_2_Click(object sender, ItemClickEventArgs e)
        {
            try
            {
                // Raised before clearing, so handlers run while the entries are still in the list.
                _clearLogEventHandler?.Invoke(this, new System.EventArgs());
                ClearLog();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// CopyTSMenuItem_2_Click
        /// </summary>
        private void CopyTSMenuItem_2_Click(object sender, ItemClickEventArgs e)
        {
            Copy();
        }

        /// <summary>
        /// LogController_DrawItem
        /// </summary>
        private void LogController_DrawItem(object sender, ListBoxDrawItemEventArgs e)
        {
            try
            {
                // Items that are not MessageQueue keep the list box's default appearance.
                if (e?.Item is MessageQueue queue)
                {
                    e.Appearance.ForeColor = queue.PrintableColor;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// ListBox_OnKeyDown
        /// </summary>
        private void ListBox_OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            //Ctrl + A
            if ((e.Modifiers & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control
                && e.KeyCode == System.Windows.Forms.Keys.A)
            {
                listBox.SelectAll();
            }

            //Ctrl + C
            else if ((e.Modifiers & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control
                && e.KeyCode == System.Windows.Forms.Keys.C)
            {
                Copy();
            }
        }

        /// <summary>
        /// Copy
        /// </summary>
        private void Copy()
        {
            try
            {
                // Each selected item's ToString is appended with no separator; entries added by
                // this class already end in CRLF.
                if (!listBox.SelectedItems.IsNullOrEmpty())
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (object item in listBox.SelectedItems)
                    {
                        sb.Append(item);
                    }

                    // Clipboard here resolves to System.Windows.Clipboard through the
                    // System.Windows using.
                    Clipboard.SetText(sb.ToString());
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 리스트박스 선택이 없는 상황에서 흐른 로그만 Scroll 해준다. 
        /// </summary>
        private void UpdateLogListBox()
        {
            try
            {
                // Auto-scrolls when zero or one item is selected, so a multi-selection keeps the
                // view where the user left it.
                if (listBox.SelectedIndices.Count < 2)
                {
                    listBox.MakeItemVisible(listBox.ItemCount - 1);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// CreateTempMessageQueue
        /// </summary>
        /// <param name="message"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        private MessageQueue CreateTempMessageQueue(string message, string level)
        {
            System.Drawing.Color printerColor = _defaultColor;
            // Matching is case-insensitive; Error and Fatal share a colour, and null or any other
            // level uses the default colour.
            if (level != null && level.Equals("Warning", System.StringComparison.InvariantCultureIgnoreCase))
            {
                printerColor = _warnningColor;
            }
            else if (level != null && (level.Equals("Error", System.StringComparison.InvariantCultureIgnoreCase) || level.Equals("Fatal", System.StringComparison.InvariantCultureIgnoreCase)))
            {
                printerColor = _errorColor;
            }

            return new MessageQueue(printerColor, message);
        }

        /// <summary>
        /// Matching is a case-sensitive substring search with Warning checked first, so "Warning:
        /// Error retry" counts as Warning, and "no Error found" counts as Error.
        /// </summary>
        private string GetErrorLevel(string text)
        {
            string errLevel = null;
            if (text != null)
            {
                if (text.Contains("Warning"))
                {
                    errLevel = "Warning";
                }
                else if (text.Contains("Error"))
                {
                    errLevel = "Error";
                }
                else if (text.Contains("Fatal"))
                {
                    errLevel = "Fatal";
                }
            }

            return errLevel;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's container, which holds the bar manager and the popup menu.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }        
        #endregion Methods
    }
}
