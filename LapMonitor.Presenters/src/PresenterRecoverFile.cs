/*
 * Lists the recovery copies found beside a project file, newest first, plus an option to start
 * empty. When one is picked, the existing project file is moved aside to a numbered name and the
 * chosen copy is copied into its place. The caller learns the result through the callback that
 * arrived in Param together with the file path.
 */
namespace LapMonitor.Presenters
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using Atom.Core;
    using Atom.Mvp;

    using LapMonitor.IViews;
    using LapMonitor.ObjectData;

    public sealed class PresenterRecoverFile : PresenterApp<IViewRecoverFile>, IPresenterRecoverFile
    {
        #region Fields

        /// <summary>
        /// Rebuilt on each Refresh; the empty-name entry is always last.
        /// </summary>
        private readonly List<RecoverFileViewModel> recoverFiles = new List<RecoverFileViewModel>();

        private string mainFilePath;

        /// <summary>
        /// Called with true and the chosen file name on recovery, or with false and null on cancel.
        /// </summary>
        private Action<bool, string> callBack;

        #endregion

        #region Constructors and Destructors

        public PresenterRecoverFile(IViewRecoverFile view) : base(view)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override void Refresh()
        {
            try
            {
                this.recoverFiles.Clear();
                // Param must be a (path, callback) tuple; otherwise the list stays empty and the
                // earlier path and callback are kept.
                if (this.Param is ValueTuple<string, Action<bool, string>>)
                {
                    var param = ((string filePath, Action<bool, string> callback))this.Param;
                    this.mainFilePath = param.filePath;
                    this.callBack = param.callback;
                    string explore;
                    if (this.mainFilePath != null)
                    {
                        var fromFileList = new List<(string FileName, string Description)>
                            {
                                 (FileName: ".auto-save.lm2p", Description: "Auto save file (every 10 seconds)"),
                                 (FileName: ".backup.lm2p", Description: "Backup file (before each save in file)"),
                                 (FileName: ".recover.lm2p", Description: "Recovered file (used at startup)")
                            };

                        foreach (var fromFile in fromFileList)
                        {
                            // Candidates are the main path with a suffix appended, e.g.
                            // project.lm2p plus ".backup.lm2p".
                            explore = this.mainFilePath + fromFile.FileName;
                            if (File.Exists(explore))
                            {
                                var fi = new FileInfo(explore);
                                // Size is in KB rounded up: 1500 bytes gives 2.
                                this.recoverFiles.Add(new RecoverFileViewModel()
                                {
                                    FileName = Path.GetFileName(explore),
                                    FileDescription = fromFile.Description,
                                    FileDateTime = fi.LastWriteTime,
                                    // net48 has no MidpointRounding.ToPositiveInfinity: Math.Round with it rounds up, as Ceiling does.
                                    FileSize = (long)Math.Ceiling(fi.Length / 1024.0)
                                });
                            }
                        }

                        if (!this.recoverFiles.IsNullOrEmpty())
                        {
                            // Sorted newest first by last write time; missing times compare as
                            // DateTime's default value.
                            this.recoverFiles.Sort((p, q) => q.FileDateTime.GetValueOrDefault().CompareTo(p.FileDateTime.GetValueOrDefault()));
                        }

                        // Appended after sorting, so the empty-project option stays at the bottom.
                        this.recoverFiles.Add(new RecoverFileViewModel() { FileName = string.Empty, FileDescription = "Create an empty new project." });
                    }
                }
                this.View.SetMainFileName(Path.GetFileName(this.mainFilePath));
                this.View.SetRecoverFiles(this.recoverFiles);
            }
            catch (Exception ex)
            {
                // Errors are only logged; if one occurs before the last two calls, the view is not
                // updated.
                this.Logger.Warn(this.GetType().Name + " :: " + ex.Message);
            }
        }

        public void ViewRecover(RecoverFileViewModel recoverFileViewModel)
        {
            try
            {
                if (File.Exists(this.mainFilePath))
                {
                    // The existing file is renamed with the first free number: if ".old-lm2p.1"
                    // exists, it becomes ".old-lm2p.2".
                    var i = 1;
                    while (true)
                    {
                        var tempPath = this.mainFilePath + ".old-lm2p." + i.ToString();
                        if (!File.Exists(tempPath))
                        {
                            File.Move(this.mainFilePath, tempPath);
                            break;
                        }

                        i++;
                    }
                }

                // The empty-name choice copies nothing, leaving no file at the main path, and
                // reports true with an empty name.
                if (!recoverFileViewModel.FileName.IsNullOrEmpty())
                {
                    // Recovery files are looked up in the main file's folder by the name shown in
                    // the list.
                    File.Copy(Path.Combine(Path.GetDirectoryName(this.mainFilePath), recoverFileViewModel.FileName), this.mainFilePath);
                }
                this.callBack(true, recoverFileViewModel.FileName);

                this.CloseView();
            }
            catch (Exception ex)
            {
                // On failure, the dialog stays open and the callback is not called.
                this.Logger.Warn(this.GetType().Name + " :: " + ex.Message);
            }
        }

        public void ViewCancel()
        {
            // Cancel reports false with no name.
            this.callBack(false, null);
            this.CloseView();
        }

        #endregion
    }
}
