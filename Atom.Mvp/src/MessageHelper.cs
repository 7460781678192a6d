#region using directives

using System.Windows.Forms;

#endregion

namespace Atom.Mvp
{
    /// <summary>
    /// Message boxes owned by the application's window, for code that has no view at hand.
    /// </summary>
    public static class MessageHelper
    {
        #region Public methods

        public static DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ShowMessageBox(GetOwnerForm(), text, caption, buttons, icon);
        }

        /// <summary>
        /// With topMost the box stays above every other window, even without an application
        /// window to own it.
        /// </summary>
        public static DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, bool topMost, MessageBoxDefaultButton defaultButton)
        {
            if (!topMost)
            {
                return Show(GetOwnerForm(), text, caption, buttons, icon, defaultButton);
            }

            using (var owner = new Form { TopMost = true })
            {
                return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
            }
        }

        public static DialogResult ShowMessageBox(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(owner, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Yes/No question. Item2 is true when the answer is Yes; with defaultToNo the No button
        /// has the focus.
        /// </summary>
        public static (DialogResult, bool) ShowConfirmBox(Control owner, string title, string message, MessageBoxIcon icon, bool defaultToNo = false)
        {
            var result = Show(owner, message, title, MessageBoxButtons.YesNo, icon, defaultToNo ? MessageBoxDefaultButton.Button2 : MessageBoxDefaultButton.Button1);
            return (result, result == DialogResult.Yes);
        }

        /// <summary>
        /// The active form of the application, else its first open form, else null.
        /// </summary>
        public static Form GetOwnerForm()
        {
            return Form.ActiveForm ?? (Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// A control that needs its own thread gets the box on that thread.
        /// </summary>
        private static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            if (owner is Control control && !control.IsDisposed && control.InvokeRequired)
            {
                return (DialogResult)control.Invoke(new System.Func<DialogResult>(() => MessageBox.Show(owner, text, caption, buttons, icon, defaultButton)));
            }

            return owner == null
                ? MessageBox.Show(text, caption, buttons, icon, defaultButton)
                : MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
        }

        #endregion
    }
}
