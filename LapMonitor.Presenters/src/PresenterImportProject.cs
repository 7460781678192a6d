using Atom.Core;
using LapMonitor.IServices;
using LapMonitor.StaticData;

// ReSharper disable once CheckNamespace
namespace LapMonitor.Presenters
{
    /// <summary>
    /// Présenteur pour la vue d'importation de projet
    /// </summary>
    public class PresenterImportProject : PresenterApp<IViews.IViewImportProject>, IViews.IPresenterImportProject
    {
        readonly IServiceImport m_ServiceImport;

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="view">La vue à associer à ce présenteur</param>
        /// <param name="srvImport">Le service d'importation à utiliser par ce présenteur</param>
        public PresenterImportProject(IViews.IViewImportProject view, IServiceImport srvImport) : base(view)
        {
            m_ServiceImport = srvImport;
        }

        /// <inheritdoc />
        public override void Refresh()
        {
        }

        /// <inheritdoc />
        public void ViewAskImportProject(string projectPath, bool importChannels, bool importFilters, bool importTags)
        {
            try
            {
                // res is only assigned inside the task, so the null check below always passes; the
                // call returns before the import finishes.
                Result res = null;

                // The import runs on a thread-pool task that is not awaited, so this catch only
                // sees exceptions thrown while starting the task, never those from the import
                // itself.
                _ = Task.Run(() =>
                {
                    if (res == null)
                    {
                        res = m_ServiceImport.ImportProjectData(projectPath, importChannels, importFilters, importTags);

                        if (res is { Type: ResultType.Successful })
                        {
                            // A recompute is requested only when channels or tags were imported;
                            // importing filters alone sends no message.
                            if (importChannels || importTags)
                            {
                                SendMvpMsg(Macros.ReComputeMsg, ReComputeReason.ProjectChanged);
                            }
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                Logger.Warn("ViewAskImportProject exception " + ex.Message);
            }
        }
    }
}
