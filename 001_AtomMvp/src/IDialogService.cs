#region using directives

using System;
using Atom.Core;

#endregion

namespace Atom.Mvp
{
    /// <summary>
    /// Messages and confirmations a view shows on behalf of its presenter. With a key, the user may
    /// tick "do not show again" and the presenter remembers it.
    /// </summary>
    public interface IDialogService
    {
        void DisplayMessage(string title, string message, ViewMessageType msgType, string key = null, IView owner = null);

        /// <summary>
        /// icon is a MessageBoxIcon value; 32 is MessageBoxIcon.Question.
        /// </summary>
        void ShowConfirmationMessage(string message, Action<bool> callbackResponse, int icon = 32, string title = "Confirmation", string key = null);
    }
}
