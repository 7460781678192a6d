/*
 * Handles the import view's request to copy tags from another project file. The ImportAsked
 * handler checks the typed path, shows a splash screen while SrvProject.ImportTagsFromProject
 * runs, then reports success or failure. The view closes only on success. The path checks show
 * their own error messages, so the handler simply stops when IsValidProjectPath returns false.
 */
using Atom.Core;
using Atom.Mvp;
using LapMonitor.IServices;
using System.IO;

// ReSharper disable once CheckNamespace
namespace LapMonitor.Presenters
{
    /// <summary>
    /// Présenteur pour la vue d'importation d'étiquette
    /// </summary>
    public class PresenterImportTags : PresenterApp<IViews.IViewImportTags>, IViews.IPresenterImportTags
    {
        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="view">La vue à associer à ce présenteur</param>
        public PresenterImportTags(IViews.IViewImportTags view) : base(view)
        {
            View.ImportAsked += View_ImportAsked;
        }

        /// <inheritdoc />
        public override void Refresh()
        {
        }

        void View_ImportAsked(object sender, EventArgs e)
        {
            string projectPath = View.ProjectPath;
            // Trimming first means a path of only spaces becomes empty and is rejected below with
            // the no-path message.
            projectPath = projectPath?.Trim();

            if (String.IsNullOrEmpty(projectPath))
            {
                View.DisplayMessage("_P_CHOOSEIMPORTPATH", "_M_NOPATH", ViewMessageType.Error);
                return;
            }

            if (!IsValidProjectPath(projectPath))
            {
                return;
            }

            ViewManager.ShowSplash("_M_SPLIMPORT");

            bool res = false;

            try
            {
                // If the import throws, the finally block still closes the splash screen, but the
                // exception leaves this handler and no result message is shown.
                res = SrvProject.ImportTagsFromProject(projectPath);
            }
            finally
            {
                ViewManager.CloseView("_M_SPLIMPORT");
            }

            if (res)
            {
                View.DisplayMessage("_MB_IMPORTPROJECT", "_M_IMPORTSUCCESS", ViewMessageType.Information);
                CloseView();
            }
            else
            {
                View.DisplayMessage("_MB_IMPORTPROJECT", "_M_IMPORTERROR", ViewMessageType.Error);
            }
        }

        bool IsValidProjectPath(string projectPath)
        {
            if (!String.IsNullOrEmpty(projectPath))
            {
                var file = new FileInfo(projectPath);

                if (file.Exists)
                {
                    // FileInfo.Extension includes the leading dot and the comparison is exact, so
                    // an extension that differs only in letter case is rejected.
                    if (file.Extension != Macros.LapMonitor1ProjectExtension)
                    {
                        View.DisplayMessage("_P_CHOOSEIMPORTPATH", "_M_INVALIDFILE", ViewMessageType.Error);
                        return false;
                    }
                }
                else
                {
                    View.DisplayMessage("_P_CHOOSEIMPORTPATH", "_M_FILENOTFOUND", ViewMessageType.Error);
                    return false;
                }
            }

            // An empty path also returns true here; the handler rejects empty paths before calling
            // this.
            return true;
        }
    }
}
