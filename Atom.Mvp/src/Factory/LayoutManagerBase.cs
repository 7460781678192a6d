#region using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Atom.Core.Data;
using Atom.Core.Persistence;
using NLog;

#endregion

namespace Atom.Mvp.Factory
{
    /// <summary>
    /// Layouts of the docked views. Each layout is one LayoutData file (Id.xml) in
    /// LayoutFolderPath: its name, display order, the dock panel's XML and the options of each
    /// docked view. Loading a layout saves the active one, closes every docked view and rebuilds the
    /// dock panel from the stored XML. Derived managers do the docking-library work.
    /// </summary>
    public abstract class LayoutManagerBase
    {
        #region Private fields

        private const string LayoutFileExtension = ".xml";

        /// <summary>
        /// Options of the views shown outside the dock panel, by view name.
        /// </summary>
        private readonly Dictionary<string, AtomPersistenceData> fieldGlobalOptions = new Dictionary<string, AtomPersistenceData>(StringComparer.Ordinal);

        #endregion

        #region Constructors

        protected LayoutManagerBase(IViewFactory viewManager)
        {
            ViewManager = viewManager;
            Logger = LogManager.GetLogger(GetType().FullName);
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised after a layout has been read or saved.
        /// </summary>
        protected event Action<LayoutAction> SendLayoutInformation;

        #endregion

        #region Properties

        /// <summary>
        /// The docking control (set by the view factory's DockPanel).
        /// </summary>
        public virtual object DockManager { get; set; }

        public string LayoutFolderPath { get; set; }

        /// <summary>
        /// A read-only layout is never written back.
        /// </summary>
        public bool IsLayoutReadOnly { get; set; }

        /// <summary>
        /// True while LoadLayout replaces the docked views.
        /// </summary>
        public bool IsSwitchingLayout { get; private set; }

        /// <summary>
        /// Layout names by id, in display order.
        /// </summary>
        public Dictionary<Guid, string> ListLayoutDisplayName
        {
            get
            {
                return ListLayout.ToDictionary(l => l.Key, l => l.Value.Name);
            }
        }

        protected IViewFactory ViewManager { get; }

        protected Logger Logger { get; }

        /// <summary>
        /// Layouts in display order, as they are in memory.
        /// </summary>
        protected Dictionary<Guid, LayoutData> ListLayout { get; } = new Dictionary<Guid, LayoutData>();

        /// <summary>
        /// Copies of the layouts as they are on the disk, to write only what changed.
        /// </summary>
        protected Dictionary<Guid, LayoutData> ListLayoutOnDisk { get; } = new Dictionary<Guid, LayoutData>();

        protected Guid ActiveLayoutId { get; set; }

        /// <summary>
        /// Set when a stored view could not be rebuilt while a layout was read.
        /// </summary>
        protected bool IsLayoutLoadIncomplete { get; set; }

        protected bool IsLayoutWritable
        {
            get
            {
                return !IsLayoutReadOnly && !string.IsNullOrEmpty(LayoutFolderPath);
            }
        }

        #endregion

        #region Public methods

        public LayoutData GetLayoutData(Guid layoutId)
        {
            return ListLayout.TryGetValue(layoutId, out var layout) ? layout : null;
        }

        /// <summary>
        /// Reads every layout file of LayoutFolderPath (the folder is created when missing). With
        /// allowRefreshActiveLayout the active layout, or else the first one, is then loaded.
        /// </summary>
        public virtual void LoadAllLayout(bool allowRefreshActiveLayout = true)
        {
            if (string.IsNullOrEmpty(LayoutFolderPath))
            {
                return;
            }

            Directory.CreateDirectory(LayoutFolderPath);
            var layouts = new List<LayoutData>();
            foreach (var file in new DirectoryInfo(LayoutFolderPath).GetFiles("*" + LayoutFileExtension))
            {
                UpdateLayoutFile(file.FullName);
                var layout = ReadLayoutFile(file.FullName);
                if (layout == null)
                {
                    continue;
                }

                if (layout.Id == Guid.Empty)
                {
                    layout.Id = Guid.NewGuid();
                }

                layouts.Add(layout);
            }

            ListLayout.Clear();
            ListLayoutOnDisk.Clear();
            foreach (var layout in layouts.OrderBy(l => l.DisplayIndex))
            {
                if (!ListLayout.ContainsKey(layout.Id))
                {
                    ListLayout.Add(layout.Id, layout);
                    ListLayoutOnDisk.Add(layout.Id, (LayoutData)layout.Clone());
                }
            }

            if (allowRefreshActiveLayout && ListLayout.Count > 0)
            {
                LoadLayout(ListLayout.ContainsKey(ActiveLayoutId) ? ActiveLayoutId : ListLayout.Keys.First());
            }
        }

        /// <summary>
        /// Saves the active layout, closes every docked view and rebuilds the dock panel from the
        /// stored layout; each view that takes its options is refreshed.
        /// </summary>
        public virtual void LoadLayout(Guid layoutId)
        {
            if (!ListLayout.TryGetValue(layoutId, out var layout) || !CheckDockType())
            {
                return;
            }

            IsSwitchingLayout = true;
            try
            {
                SaveActiveLayout();
                CloseAllViews();
                ActiveLayoutId = layoutId;
                IsLayoutLoadIncomplete = false;
                if (!string.IsNullOrEmpty(layout.LayoutXml))
                {
                    using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(layout.LayoutXml)))
                    {
                        RestoreLayoutFromXml(stream);
                    }
                }

                foreach (var presenter in ViewManager.GetAllPresenter())
                {
                    var view = presenter.ViewInterface;
                    if (view?.ViewName != null && layout.ListValue.TryGetValue(view.ViewName, out var options) && options != null)
                    {
                        view.LoadOptions(options);
                        presenter.Refresh();
                    }
                }

                SendLayoutInformation?.Invoke(LayoutAction.ReadLayout);
            }
            catch (Exception ex)
            {
                IsLayoutLoadIncomplete = true;
                Logger.Warn("Layout " + layout.Name + " not loaded : " + ex.Message);
            }
            finally
            {
                IsSwitchingLayout = false;
            }
        }

        public virtual void UnloadCurrentLayout()
        {
            CloseAllViews();
            ListLayout.Clear();
            ListLayoutOnDisk.Clear();
            ActiveLayoutId = Guid.Empty;
        }

        /// <summary>
        /// Stores the dock panel and the docked views' options in the active layout and writes its
        /// file when it differs from the disk.
        /// </summary>
        public void SaveActiveLayout()
        {
            if (!ListLayout.TryGetValue(ActiveLayoutId, out var layout) || !CheckDockType())
            {
                return;
            }

            layout.ListValue.Clear();
            SavePersistanceDataOption(layout);
            using (var stream = new MemoryStream())
            {
                SaveLayoutToXml(stream);
                layout.LayoutXml = Encoding.UTF8.GetString(stream.ToArray());
            }

            WriteLayoutFile(layout);
            SendLayoutInformation?.Invoke(LayoutAction.SaveLayout);
        }

        /// <summary>
        /// Saves the active layout, then reads the layouts of another folder.
        /// </summary>
        public void LoadAnotherLayoutDirectory(string layoutFolderPath)
        {
            SaveActiveLayout();
            UnloadCurrentLayout();
            LayoutFolderPath = layoutFolderPath;
            LoadAllLayout(true);
        }

        /// <summary>
        /// Keeps the options of a view shown outside the dock panel; the view gets them back the
        /// next time it is built (IPresenter.ViewLoadOption).
        /// </summary>
        public void SaveGlobalPersistenceDataOptions(ViewMode viewMode, string viewName, AtomPersistenceData data)
        {
            if (viewName == null)
            {
                return;
            }

            lock (fieldGlobalOptions)
            {
                fieldGlobalOptions[viewName] = data;
            }
        }

        public abstract void CloseAllViews();

        #endregion

        #region Internal methods

        internal AtomPersistenceData GetGlobalPersistenceDataOptions(string viewName)
        {
            lock (fieldGlobalOptions)
            {
                return viewName != null && fieldGlobalOptions.TryGetValue(viewName, out var data) ? data : null;
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Writes the layout's file when it differs from the disk.
        /// </summary>
        protected void WriteLayoutFile(LayoutData layout)
        {
            if (IsLayoutWritable && (!ListLayoutOnDisk.TryGetValue(layout.Id, out var onDisk) || !layout.Equals(onDisk)))
            {
                try
                {
                    using (var file = new FileXml<LayoutData>(false))
                    {
                        file.FilePath = GetLayoutFilePath(layout.Id);
                        file.Write(layout);
                    }

                    ListLayoutOnDisk[layout.Id] = (LayoutData)layout.Clone();
                }
                catch (Exception ex)
                {
                    Logger.Warn("Layout " + layout.Name + " not saved : " + ex.Message);
                }
            }
        }

        protected string GetLayoutFilePath(Guid layoutId)
        {
            return Path.Combine(LayoutFolderPath, layoutId + LayoutFileExtension);
        }

        /// <summary>
        /// Hook to bring a layout file of an older format up to date before it is read. The base
        /// format has no older version.
        /// </summary>
        protected virtual void UpdateLayoutFile(string filePath)
        {
        }

        protected abstract void RestoreLayoutFromXml(Stream st);

        protected abstract void SaveLayoutToXml(Stream st);

        /// <summary>
        /// True when DockManager is the docking control this manager works with.
        /// </summary>
        protected abstract bool CheckDockType();

        /// <summary>
        /// Adds the options of the docked views to the layout.
        /// </summary>
        protected abstract void SavePersistanceDataOption(LayoutData layoutData);

        #endregion

        #region Private methods

        private LayoutData ReadLayoutFile(string filePath)
        {
            try
            {
                using (var file = new FileXml<LayoutData>(false))
                {
                    file.FilePath = filePath;
                    return file.Read();
                }
            }
            catch (Exception ex)
            {
                Logger.Warn("Layout file " + filePath + " not read : " + ex.Message);
                return null;
            }
        }

        #endregion
    }
}
