#region using directives

using System.Windows.Forms;

#endregion

namespace Atom.Mvp
{
    /// <summary>
    /// A view that is a Windows Forms window.
    /// </summary>
    public interface IViewWinform
    {
        /// <summary>
        /// Posts the delegate to the view's UI thread without waiting.
        /// </summary>
        void InvokeMethodeAsync(MethodInvoker uiDelegate);

        void SetTheme(ThemeStyle theme);
    }
}
