/*
 * Shows a modal input box asking for a link and returns the entered text, or null unless the
 * dialog ends with OK. Input is valid when UrlHelpers judges it a link or a file path. When
 * allowInternalLinks is true, any text without whitespace is also valid. Accepted links and paths
 * have their backslashes turned into forward slashes.
 */
using Atom.Core;
using System;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Helpers
{
    public static class InputBoxHelper
    {
        public static string GetLink(System.Windows.Forms.Form parentForm = null, string link = null, bool allowInternalLinks = false)
        {
            using (var dialog = new InputBox())
            {
                dialog.Text = "連結位址";
                dialog.PromptText = $"請輸入連結的網址或路徑。{Environment.NewLine}有需要可再加上傳入參數。";
                // Pre-fills the box with the current link, which may be null.
                dialog.InputText = link;
                dialog.ValidationFunc = x =>
                {
                    //  有效的連結
                    if (UrlHelpers.IsLink(x))
                        return true;
                    //  有效的檔案路徑
                    else if (UrlHelpers.IsFilePath(x))
                        return true;
                    //  允許內部連結
                    else if (allowInternalLinks)
                    {
                        // With internal links allowed, an empty string passes too, because
                        // ContainsWhiteSpace returns false for it.
                        return !ContainsWhiteSpace(x);
                    }

                    //  以上皆非
                    return false;
                };

                if (dialog.ShowDialog(parentForm) == System.Windows.Forms.DialogResult.OK)
                {
                    return CorrectedUrl(dialog.InputText);
                }

                return null;
            }
        }

        /// <summary>
        /// If UrlHelpers accepts C:\docs\a.txt as a file path, it comes back as C:/docs/a.txt. Text
        /// that is neither a link nor a path is returned unchanged.
        /// </summary>
        static string CorrectedUrl(string inputLInk)
        {
            if (UrlHelpers.IsFilePath(inputLInk) || UrlHelpers.IsLink(inputLInk))
                inputLInk = inputLInk.Replace(@"\", "/");

            return inputLInk;
        }

        static bool ContainsWhiteSpace(string inputLInk)
        {
            if (string.IsNullOrEmpty(inputLInk))
                return false;

            for (int i = 0; i < inputLInk.Length; i++)
            {
                if (char.IsWhiteSpace(inputLInk[i]))
                    return true;
            }

            return false;
        }
    }
}
