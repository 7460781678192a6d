/*
 * Copies chosen data from another project's folder into the current project. The data is alarms,
 * layouts and print presets (as one "channels" group), lap filters, and tags. ImportProjectData
 * checks the inputs and stops the session file watchers. OldDataBackup then saves the current
 * files under a backup suffix before anything is overwritten. Each copy step that fails marks an
 * error, and OldDateRestore then copies those backups back. Whatever the outcome, the finally
 * block reloads the touched data, restarts the watchers and reloads the report, so memory matches
 * whatever ended up on disk.
 */
using Atom.Core;
using Atom.Core.Validation;
using Atom.Mvp;
using LapMonitor.IServices;
using LapMonitor.ModelMetier.DataManager;
using LapMonitor.ModelMetier.SpecificationPatern;
using LapMonitor.ObjectData;
using LapMonitor.ObjectData.Results;
using System;
using System.IO;
using System.Linq;

namespace LapMonitor.ModelMetier.Services {
    /// <summary>
    /// Service in charge of importing data from another project
    /// </summary>
    public class ServiceImport : Service<AppModel>, IServiceImport {
        /// <summary>
        /// Default constructor
        /// </summary>
        public ServiceImport() : base() {
        }

        /// <summary>
        /// ImportProjectData
        /// </summary>
        public Result ImportProjectData(string projPath, bool importChannels, bool importFilters, bool importTags) {
            // Rejects a blank path or a call with all three import flags false, before any state
            // is touched.
            if (string.IsNullOrWhiteSpace(projPath) || (!importChannels && !importFilters && !importTags)) {
                return Result.Fail("invalide input parameters");
            }

            // A read-only share cannot be written, so the import stops here, before the file
            // watchers are stopped.
            if (Mdl.MngProject.IsReadOnly) {
                return Result.Fail("You cannot import datas if the Share folder is in read-only mode.");
            }

            // hasError is set only by failures after the backup exists. The finally block uses it
            // to decide whether to restore.
            Result result;
            Result<ImportBackupResult> importBackupResult = null;
            bool hasError = false;
            try {
                projPath = projPath.Trim();
                // Importing the current project into itself is refused. The comparison ignores
                // case and follows the trim above. This return still runs the finally block, so
                // watchers are restarted and data reloaded.
                if (Mdl.MngProject.FilePath.Equals(projPath, StringComparison.InvariantCultureIgnoreCase)) {
                    result = Result.Fail("first project cannot be deleted one");
                    return result;
                }
                // Watchers stay stopped while files are copied, so the session does not react to
                // each partial write. StartFileWatchers in the finally block undoes this on every
                // exit path.
                Mdl.SrvSession.StopFileWatchers();

                LapMonitorProject projToImport = null;
                FileInfo fileInfoproToImport = null;
                // Any failure to read the other project's data file ends the import here, before
                // any backup or copy.
                try {
                    ManagerProject mngProjToImport = new ManagerProject() { FilePath = projPath };
                    mngProjToImport.Read();
                    projToImport = mngProjToImport.GetValue();
                    fileInfoproToImport = new FileInfo(projPath);
                }
                catch (Exception e) {
                    result = Result.Fail($"path of project '{projPath}' is invalid! Error reading project data file : {Environment.NewLine}{e.Message}");
                    return result;
                }

                LapMonitorProject currentProject = Mdl.MngProject.GetValue();
                FileInfo CurrentFileInfoProject = new FileInfo(Mdl.MngProject.FilePath);
                // The layout folder is joined by plain concatenation, not Path.Combine, so
                // LayoutFolder must carry its own leading separator. OldDataBackup builds the same
                // path the same way.
                string projLayoutFolderPath = CurrentFileInfoProject.DirectoryName + currentProject.LayoutFolder;
                string alarmFilePath = Path.Combine(CurrentFileInfoProject.DirectoryName, currentProject.AlarmFilePath);
                string printPresetFilePath = Path.Combine(CurrentFileInfoProject.DirectoryName, currentProject.PrintPresetsFilePath);

                // save old data backup
                importBackupResult = OldDataBackup(CurrentFileInfoProject, currentProject, importChannels, importFilters);
                // If the backup fails, hasError is still false, so nothing is restored. Nothing
                // has been overwritten at this point.
                if (importBackupResult.IsFailure) {
                    result = Result.Fail(importBackupResult.ErrorMsg);
                    return result;
                }

                // import alarms and layouts
                if (importChannels) {
                    // Alarms
                    string importedAlarmPath = string.Empty;
                    // A missing alarm file in the source project is skipped silently and the
                    // current one is kept. The same holds for print presets below.
                    try {
                        importedAlarmPath = Path.Combine(fileInfoproToImport.DirectoryName, projToImport.AlarmFilePath);
                        if (File.Exists(importedAlarmPath)) {
                            File.Copy(importedAlarmPath, alarmFilePath, true);
                        }
                    }
                    catch (Exception e) {
                        hasError = true;
                        result = Result.Fail("error while copying 'Alarms.ala' : " + e.Message);
                        return result;
                    }
                    // Layouts
                    try {
                        // The current layout folder is emptied first, so layouts absent from the
                        // imported project do not linger. CleanFolder throws if the folder does
                        // not exist, and that failure is caught here.
                        CleanFolder(projLayoutFolderPath);
                        PathTools.DirectoryCopy(fileInfoproToImport.DirectoryName + projToImport.LayoutFolder, projLayoutFolderPath, true, true);
                    }
                    catch (Exception e) {
                        hasError = true;
                        result = Result.Fail("error while copying layout folder : " + e.Message);
                        return result;
                    }

                    // print presets
                    try {
                        string importedPrintPresetFilePath = Path.Combine(fileInfoproToImport.DirectoryName, projToImport.PrintPresetsFilePath);
                        if (File.Exists(importedPrintPresetFilePath)) {
                            File.Copy(importedPrintPresetFilePath, printPresetFilePath, true);
                        }
                    }
                    catch (Exception e) {
                        hasError = true;
                        result = Result.Fail("error while copying print presets file : " + e.Message);
                        return result;
                    }
                }

                // import filters
                if (importFilters) {
                    // A missing filters file in the source leaves the current filters untouched
                    // and counts as success.
                    try {
                        string filterImportedFilePath = Path.Combine(fileInfoproToImport.DirectoryName, projToImport.FiltersFilePath);
                        if (File.Exists(filterImportedFilePath)) {
                            ManagerLapFilters managerLf = new ManagerLapFilters() { FilePath = filterImportedFilePath };
                            managerLf.Read();
                            LapFilters newLf = managerLf.GetValue();
                            LapFilters laps = Mdl.MngLapFilters.GetValue();
                            // Filters are merged into the in-memory instance through CopyFrom and
                            // then set back on the manager, instead of replacing the file on disk.
                            // They are written at once: the filters file is read again below.
                            laps.CopyFrom(newLf);
                            Mdl.MngLapFilters.SetValue(laps, true);
                        }
                    }
                    catch (Exception e) {
                        hasError = true;
                        result = Result.Fail("error while copying filter file : " + e.Message);
                        return result;
                    }
                }

                // tags
                if (importTags) {
                    // Tags are read from the project file path itself, not from its folder. They are
                    // written at once: the main session file is read again below.
                    bool res = Mdl.SrvProjectData.ImportTagsFromProject(projPath, true);
                    // ImportTagsFromProject reports failure by returning false rather than
                    // throwing.
                    if (!res) {
                        hasError = true;
                        result = Result.Fail("error while importing Tags!");
                        return result;
                    }
                }
                // Reached only when every requested step passed. Each failing step returns early
                // with its own message.
                result = Result.Ok();

            }
            catch (Exception e) {
                // Catches anything not handled by the inner blocks, including failures while
                // reading the current project. In that case importBackupResult may still be null,
                // and OldDateRestore then only logs.
                hasError = true;
                Logger.Warn($"exception while importing data : {e.Message}");
                result = Result.Fail("exception while importing data : " + Environment.NewLine + e.Message);
            }
            finally {
                // Restores from the backups made for this call. Only the categories that were
                // backed up carry paths.
                if (hasError) {
                    OldDateRestore(importBackupResult);
                }
                // Reloads run even after a failure or a restore, so the session picks up whatever
                // is now on disk. Print presets are reopened through SrvProjectData, not
                // SrvSession.
                if (importChannels) {
                    Mdl.SrvSession.ReloadAlarmFile();
                    Mdl.SrvSession.ReloadLayouts();
                    Mdl.SrvProjectData.OpenPrintPresetsFile();
                    Mdl.SrvSession.ReloadMainSessionFile();
                }
                if (importFilters) {
                    Mdl.SrvSession.ReloadFiltersFile();
                }
                // Watchers are restarted only after all reloads, so the reloads themselves do not
                // trigger watcher events.
                Mdl.SrvSession.StartFileWatchers();
                Mdl.SrvSession.LoadReport(true);
            }
            return result;
        }
        #region private
        /// <summary>
        /// CleanFolder
        /// </summary>
        private void CleanFolder(string folderPath) {
            // A null or empty path does nothing. A path to a folder that does not exist throws
            // from GetFiles.
            if (string.IsNullOrEmpty(folderPath))
                return;
            // Deletes the folder's files and subfolders recursively but keeps the folder itself,
            // so a later copy into it has a target.
            DirectoryInfo di = new DirectoryInfo(folderPath);
            foreach (FileInfo file in di.GetFiles()) {
                file.Delete();
            }
            foreach (DirectoryInfo dir in di.GetDirectories()) {
                dir.Delete(true);
            }
        }
        /// <summary>
        /// OldDateRestore
        /// </summary>
        private void OldDateRestore(Result<ImportBackupResult> res) {
            // A null result means the import failed before any backup was attempted, so there is
            // nothing to copy back.
            if (res == null) {
                Logger.Info("error while restore backup!");
                return;
            }
            try {
                // The value already starts with a dot, and the paths add another. Removing "." +
                // FILEEXTENSION strips exactly the suffix OldDataBackup added, e.g.
                // "X\Alarms.ala..importedbackup" becomes "X\Alarms.ala".
                string FILEEXTENSION = ".importedbackup";
                // restore alarms file
                if (!string.IsNullOrEmpty(res.Value.AlarmPath)) {
                    string destinationPath = res.Value.AlarmPath.Replace("." + FILEEXTENSION, string.Empty);
                    if (File.Exists(res.Value.AlarmPath)) {
                        File.Copy(res.Value.AlarmPath, destinationPath, true);
                    }
                }

                // restore layouts
                if (!string.IsNullOrEmpty(res.Value.LayoutFolderPath)) {
                    string layoutRestroreBackupPath = res.Value.LayoutFolderPath.Replace("." + FILEEXTENSION, string.Empty);
                    // The layout target is emptied before the backup is copied in, so layouts
                    // copied by the failed import are removed.
                    CleanFolder(layoutRestroreBackupPath);
                    if (Directory.Exists(res.Value.LayoutFolderPath)) {
                        PathTools.DirectoryCopy(res.Value.LayoutFolderPath, layoutRestroreBackupPath, true, true);
                    }
                }

                // restore print presets
                if (!string.IsNullOrEmpty(res.Value.PrintPresetPath)) {
                    string printPresetRestroreBackupPath = res.Value.PrintPresetPath.Replace("." + FILEEXTENSION, string.Empty);
                    if (File.Exists(res.Value.PrintPresetPath)) {
                        File.Copy(res.Value.PrintPresetPath, printPresetRestroreBackupPath, true);
                    }
                }

                // restore filter
                if (!string.IsNullOrEmpty(res.Value.FilterPath)) {
                    string filterRestroreBackupPath = res.Value.FilterPath.Replace("." + FILEEXTENSION, string.Empty);
                    if (File.Exists(res.Value.FilterPath)) {
                        File.Copy(res.Value.FilterPath, filterRestroreBackupPath, true);
                    }
                }
            }
            catch (Exception e) {
                // Restore failures are only logged. The import's own failure result is still what
                // the caller receives.
                Logger.Warn("error while restoring data : " + e.Message);
            }
        }

        /// <summary>
        /// OldDataBackup
        /// </summary>
        private Result<ImportBackupResult> OldDataBackup(FileInfo CurrentFileInfoProject, LapMonitorProject currentProject, bool importChannels, bool importFilters) {

            // Without the current project data or its file location, the backup paths cannot be
            // built.
            if (CurrentFileInfoProject == null || currentProject == null) {
                return Result.Fail<ImportBackupResult>("error while loading informations");
            }

            try {
                string FILEEXTENSION = ".importedbackup";

                // Paths stay null for every category not requested. OldDateRestore relies on that
                // to skip them.
                string alarmFilePathSource = null;
                string alarmFilePath = null;
                string layoutFilePathSource = null;
                string layoutFilePath = null;
                string printPresetFilePathSource = null;
                string printPresetFilePath = null;
                string filterFilePathSource = null;
                string filterFilePath = null;
                // sauvegarde des Alarmes
                if (importChannels) {
                    string AlarmFileName = currentProject.AlarmFilePath;
                    alarmFilePathSource = Path.Combine(CurrentFileInfoProject.DirectoryName, AlarmFileName);
                    // Example: "C:\P\Alarms.ala" is backed up as
                    // "C:\P\Alarms.ala..importedbackup", because FILEEXTENSION already begins with
                    // a dot. The backup overwrites any earlier one.
                    alarmFilePath = alarmFilePathSource + "." + FILEEXTENSION;
                    if (File.Exists(alarmFilePathSource)) {
                        File.Copy(alarmFilePathSource, alarmFilePath, true);
                    }

                    // save layouts
                    string layoutFileName = currentProject.LayoutFolder;
                    layoutFilePathSource = CurrentFileInfoProject.DirectoryName + layoutFileName;
                    layoutFilePath = layoutFilePathSource + "." + FILEEXTENSION;
                    // The layout backup folder is deleted and recreated, so files from an earlier
                    // backup cannot mix with this one.
                    if (Directory.Exists(layoutFilePath)) {
                        Directory.Delete(layoutFilePath, true);
                    }
                    Directory.CreateDirectory(layoutFilePath);
                    PathTools.DirectoryCopy(layoutFilePathSource, layoutFilePath, true, true);

                    // print presets
                    string printPresetName = currentProject.PrintPresetsFilePath;
                    printPresetFilePathSource = Path.Combine(CurrentFileInfoProject.DirectoryName, printPresetName);
                    printPresetFilePath = printPresetFilePathSource + "." + FILEEXTENSION;
                    if (File.Exists(printPresetFilePathSource)) {
                        File.Copy(printPresetFilePathSource, printPresetFilePath, true);
                    }
                }

                // sauvegarde des filtres
                if (importFilters) {
                    string filterFileName = currentProject.FiltersFilePath;
                    filterFilePathSource = Path.Combine(CurrentFileInfoProject.DirectoryName, filterFileName);
                    filterFilePath = filterFilePathSource + "." + FILEEXTENSION;
                    // As with alarms and presets, a missing source file makes no backup, though
                    // the backup path is still returned. OldDateRestore checks File.Exists before
                    // copying.
                    if (File.Exists(filterFilePathSource)) {
                        File.Copy(filterFilePathSource, filterFilePath, true);
                    }
                }

                // The constructor order here is layouts, alarms, print presets, then filters.
                return Result.Ok<ImportBackupResult>(new ImportBackupResult(layoutFilePath, alarmFilePath, printPresetFilePath, filterFilePath));
            }
            catch (Exception e) {
                // Any exception aborts the whole backup, and the import stops before copying
                // anything.
                Logger.Warn($"erreur occured while saving project data:  {e.Message}");
                return Result.Fail<ImportBackupResult>($"erreur occured while saving project data: {e.Message}");
            }
        }
        #endregion private
    }
}
