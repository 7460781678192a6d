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

        /// <summary>
        /// Confirmation that the user validates by typing expectedValidationCode.
        /// </summary>
        void ShowConfirmationMessageWithCode(string title, string message, string expectedValidationCode, Action<bool> callbackResponse, bool isOkDefaultButton = false, ConfirmationMessageIcon icon = ConfirmationMessageIcon.Question, string btOkName = "Ok", string btCancelName = "Cancel");
    }

    /// <summary>
    /// Dialogs asked of a view known only as IView: they go to the view's IDialogService. A view
    /// without one shows nothing and the callback is not called.
    /// </summary>
    public static class DialogServiceExtensions
    {
        public static void ShowConfirmationMessage(this IView view, string message, Action<bool> callbackResponse, int icon = 32, string title = "Confirmation", string key = null)
        {
            (view as IDialogService)?.ShowConfirmationMessage(message, callbackResponse, icon, title, key);
        }

        public static void ShowConfirmationMessageWithCode(this IView view, string title, string message, string expectedValidationCode, Action<bool> callbackResponse, bool isOkDefaultButton = false, ConfirmationMessageIcon icon = ConfirmationMessageIcon.Question, string btOkName = "Ok", string btCancelName = "Cancel")
        {
            (view as IDialogService)?.ShowConfirmationMessageWithCode(title, message, expectedValidationCode, callbackResponse, isOkDefaultButton, icon, btOkName, btCancelName);
        }
    }
}
