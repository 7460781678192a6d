/*
 * Presenter that points its view at changelog.pdf, resolved against the application path, or
 * closes the view when that file is missing.
 */
using System.IO;
using Atom.Core;
using Atom.Mvp.Form.Base;

namespace Atom.Mvp.Form.Lib.ChangeLogForm
{
    public class PresenterChangeLog : Presenter<IViewChangeLog>
    {
        public PresenterChangeLog(IViewChangeLog view)
            : base(view)
        {
        }

        /// <summary>
        /// The file check runs on every refresh, and the early return stops CloseView once the path
        /// is set.
        /// </summary>
        public override void Refresh()
        {
            var fileAbsolutePath = PathTools.GetFullPathFromApplication("changelog.pdf");
            if (File.Exists(fileAbsolutePath))
            {
                View.ChangeLogFilePath = fileAbsolutePath;
                return;
            }

            CloseView();
        }
    }
}
