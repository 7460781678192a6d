using Atom.Core;
using Atom.Core.Data;
using Atom.Core.EventArguments;
using Atom.Core.Persistence;
using Atom.Mvp.Factory;
using Castle.MicroKernel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using static Atom.Mvp.Form.FormConstants;

namespace Atom.Mvp.Form
{
    /// <summary>
    /// Gestionaire de disposition pour les applications Winforms
    /// </summary>
    public class LayoutManagerWinForm : LayoutManagerBase
    {
        #region Fields

        /// <summary>
        /// Built once in the constructor and passed to LoadFromXml on every restore.
        /// </summary>
        private readonly DeserializeDockContent m_deserializeDockContent;
        /// <summary>
        /// True while AtomMultiLayout_OnWarningClicked is subscribed. It stops repeated ReadLayout
        /// notifications from adding the handler twice.
        /// </summary>
        private bool m_OnWarningClick;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructeur.
        /// </summary>
        /// <param name="viewManager">Fabrique de vues.</param>
        public LayoutManagerWinForm(IViewFactory viewManager) : base(viewManager)
        {

            // ReSharper disable once PossibleNullReferenceException
            m_deserializeDockContent = GetContentFromPersistString;
            // ReSharper disable once PossibleNullReferenceException
            SendLayoutInformation += GetInfoFromList;
        }
        #endregion

        #region Properties

        /// <summary>
        /// The layout bar: its add, select, rename, duplicate, remove and reorder requests act on
        /// the layouts and their files.
        /// </summary>
        public override object DockManager
        {
            get => base.DockManager;
            set
            {
                base.DockManager = value;
                if (value is Controls.MultiLayout.AtomMultiLayout atomMultiLayout)
                {
                    atomMultiLayout.OnLayoutAdded += AtomMultiLayout_OnLayoutAdded;
                    atomMultiLayout.OnLayoutSelected += AtomMultiLayout_OnLayoutSelected;
                    atomMultiLayout.OnLayoutRenamed += AtomMultiLayout_OnLayoutRenamed;
                    atomMultiLayout.OnDuplicateLayoutAsked += AtomMultiLayout_OnDuplicateLayoutAsked;
                    atomMultiLayout.OnLayoutRemoved += AtomMultiLayout_OnLayoutRemoved;
                    atomMultiLayout.OnLayoutReorganized += AtomMultiLayout_OnLayoutReorganized;
                }
            }
        }
        #endregion

        #region Methods

        #region Layout

        /// <summary>
        /// Reads the layouts, then shows them in the layout bar with the active one selected.
        /// Before the main window hands its layout bar over (a project opened at start), the
        /// layouts are only read.
        /// </summary>
        public override void LoadAllLayout(bool allowRefreshActiveLayout = true)
        {
            var atomMultiLayout = DockManager as Controls.MultiLayout.AtomMultiLayout;
            base.LoadAllLayout(allowRefreshActiveLayout && atomMultiLayout != null);
            if (atomMultiLayout != null)
            {
                atomMultiLayout.DeleteAllLayout();
                foreach (var layout in ListLayout.Values)
                {
                    atomMultiLayout.AddLayout(layout.Id, layout.Name, layout.Name);
                }

                atomMultiLayout.SelectLayout(ActiveLayoutId);
            }
        }

        ///<inheritdoc/>
        public override void UnloadCurrentLayout()
        {
            // The tabs go before the views: a dock panel left empty while tabs remain shows the
            // warning that a view was lost.
            (DockManager as Controls.MultiLayout.AtomMultiLayout)?.DeleteAllLayout();
            base.UnloadCurrentLayout();
        }

        ///<inheritdoc/>
        public override void CloseAllViews()
        {
            // Only an AtomMultiLayout dock manager is handled. With any other manager, views are
            // left open.
            if (DockManager is Controls.MultiLayout.AtomMultiLayout atomMultiLayout)
            {
                // TabLayout
                var dockPanel = atomMultiLayout.TabLayout;
                int count = 0;

                // The contents are copied first because closing a panel changes dockPanel.Contents
                // while it would still be enumerated.
                var contentArray = new IDockContent[dockPanel.Contents.Count];
                foreach (var content in dockPanel.Contents)
                {
                    contentArray[count++] = content;
                }

                for (int i = 0; i < count; i++)
                {
                    // close the panel if necessary
                    DockContentHandler panel = contentArray[i].DockHandler;
                    if (panel != null)
                    {
                        panel.Close();
                        // The panel is detached from the dock panel and its tab menu is released
                        // before Dispose.
                        panel.DockPanel = null;
                        panel.TabPageContextMenuStrip = null;
                        panel.Dispose();
                        panel = null;
                    }
                }
            }
        }
        /// <summary>
        /// Charge la disposition à partir du fichier XML.
        /// </summary>
        /// <param name="st">Stream comportant les données.</param>
        protected override void RestoreLayoutFromXml(Stream st)
        {

            if (DockManager is Controls.MultiLayout.AtomMultiLayout atomMultiLayout)
            {
                var multiLayout = atomMultiLayout.TabLayout;
                try
                {
                    multiLayout.LoadFromXml(st, m_deserializeDockContent);
                }
                catch
                {
                    // If loading fails midway, the dock panel's layout is resumed before
                    // rethrowing, so it does not stay suspended.
                    multiLayout.ResumeLayout(true, true);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sauvegarde la disposition dans le fichier XML.
        /// </summary>
        /// <param name="st">Stream recevant les données.</param>
        protected override void SaveLayoutToXml(Stream st)
        {
            if (DockManager is Controls.MultiLayout.AtomMultiLayout atomMultiLayout)
            {
                atomMultiLayout.TabLayout.SaveAsXml(st, StringTools.DefaultWindowsEncoding, true);
            }
        }
        #endregion
        #endregion

        #region IPersistable
        /// <summary>
        /// Vérifie si le gestionnaire de disposition est du bon type. Le type doit hériter de <see cref="Controls.MultiLayout.AtomMultiLayout"/>.
        /// </summary>
        /// <returns>
        /// True, si le type du gestionnaire correspond.
        /// False, si le type du gestionnaire ne correspond pas.
        /// </returns>
        protected override bool CheckDockType()
        {
            if (DockManager is Controls.MultiLayout.AtomMultiLayout)
            {
                return true;
            }

            // The logged message names this manager type and the dock manager type it requires.
            string message = MessageLayoutManagerPrefix + GetType().Name + MessageLayoutManager + typeof(Controls.MultiLayout.AtomMultiLayout).Name;
            Logger.Fatal(message);
            return false;
        }
        #endregion

        #region IPersistane
        //<inheritdoc/>
        protected override void SavePersistanceDataOption(LayoutData layoutData)
        {
            if (DockManager is Controls.MultiLayout.AtomMultiLayout atomMultiLayout)
            {
                foreach (var dockWindow in atomMultiLayout.TabLayout.Contents)
                {
                    if (dockWindow != null)
                    {
                        // Contents that are not an IView are skipped.
                        var view = dockWindow as IView;
                        if (view != null)
                        {
                            // An exception from saving or storing one view's options is only
                            // logged, so the other views are still saved.
                            try
                            {
                                var options = view.SaveOptions();
                                layoutData.ListValue.Add(view.ViewName, options);


                            }
                            catch (Exception ex)
                            {
                                Logger.Warn(MessageOptionNotSaved + ex.Message);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region LayoutManagement

        /// <summary>
        /// Convertit une chaîne de caractère en dispositif.
        /// </summary>
        /// <param name="persistString">Chaîne de caractère à convertir.</param>
        /// <returns>
        /// Dispositif récupéré. Si le dispositif n'est pas retrouvé, la méthode retourne une valeur null.
        /// </returns>
        private IDockContent GetContentFromPersistString(string persistString)
        {
            string viewKey = persistString;
            string suffix = string.Empty;
            // The split uses the last separator. With a separator of "|", "A|B|2" gives key "A|B"
            // and suffix "2". With no separator, the suffix stays empty.
            int pos = persistString.LastIndexOf(ViewManager.SuffixSeparator, StringComparison.Ordinal);
            if (pos > -1)
            {
                suffix = persistString.Substring(pos + ViewManager.SuffixSeparator.Length);
                viewKey = persistString.Remove(pos);
            }

            IDockContent content = null;
            try
            {
                content = ViewManager.GetView(viewKey, suffix) as IDockContent;
                // A null or non-IDockContent result, or an unregistered component, marks the
                // layout as incomplete. Null is still returned to LoadFromXml.
                if (content == null)
                {
                    IsLayoutLoadIncomplete = true;
                }
            }
            catch (ComponentNotFoundException ex) {
                Logger.Warn(ex.Message);
                IsLayoutLoadIncomplete = true;
            }
            return content;
        }


        private void GetInfoFromList(LayoutAction action)
        {
            if (action == LayoutAction.ReadLayout)
            {
                if (DockManager is Controls.MultiLayout.AtomMultiLayout atomMultiLayout)
                {
                    // The flag is copied on every ReadLayout. The warning itself is only shown
                    // once until the user dismisses it.
                    atomMultiLayout.IsLayoutLoadIncomplete = IsLayoutLoadIncomplete;

                    if (IsLayoutLoadIncomplete && !m_OnWarningClick)
                    {
                        atomMultiLayout.WarningToolTipText = MessageLayoutErreurLoadIncomplete;
                        atomMultiLayout.IsWarningVisible = true;
                        atomMultiLayout.OnWarningClicked += AtomMultiLayout_OnWarningClicked;
                        m_OnWarningClick = true;
                    }

                }
            }
        }
        #endregion

        #region Layout bar

        /// <summary>
        /// A new layout, selected: it starts from the views docked now.
        /// </summary>
        private void AtomMultiLayout_OnLayoutAdded(object sender, EventArgsThreeParameters<Guid, string, string> e)
        {
            SaveActiveLayout();
            var layout = new LayoutData { Id = Guid.NewGuid(), Name = GetNewLayoutName(LayoutDefaultName) };
            ActiveLayoutId = layout.Id;
            AddLayout(layout);
        }

        private void AtomMultiLayout_OnLayoutSelected(object sender, EventArgsOneParameter<Guid> e)
        {
            if (e.Arg != ActiveLayoutId)
            {
                LoadLayout(e.Arg);
            }
        }

        private void AtomMultiLayout_OnLayoutRenamed(object sender, EventArgsTwoParameters<Guid, string> e)
        {
            var layout = GetLayoutData(e.FirstArg);
            if (layout != null)
            {
                layout.Name = e.SecondArg;
                ((Controls.MultiLayout.AtomMultiLayout)DockManager).RenameLayout(layout.Id, layout.Name);
                WriteLayoutFile(layout);
            }
        }

        /// <summary>
        /// A copy of the layout, as it is now, selected.
        /// </summary>
        private void AtomMultiLayout_OnDuplicateLayoutAsked(object sender, EventArgsOneParameter<Guid> e)
        {
            if (e.Arg == ActiveLayoutId)
            {
                SaveActiveLayout();
            }

            var layout = GetLayoutData(e.Arg);
            if (layout != null)
            {
                var copy = (LayoutData)layout.Clone();
                copy.Id = Guid.NewGuid();
                copy.Name = GetNewLayoutName(layout.Name);
                AddLayout(copy);
            }
        }

        /// <summary>
        /// The layout and its file go. The bar then selects another layout when the removed one
        /// was selected.
        /// </summary>
        private void AtomMultiLayout_OnLayoutRemoved(object sender, EventArgsOneParameter<Guid> e)
        {
            ListLayout.Remove(e.Arg);
            ListLayoutOnDisk.Remove(e.Arg);
            if (IsLayoutWritable)
            {
                File.Delete(GetLayoutFilePath(e.Arg));
            }
        }

        private void AtomMultiLayout_OnLayoutReorganized(object sender, EventArgsOneParameter<Guid[]> e)
        {
            for (int i = 0; i < e.Arg.Length; i++)
            {
                var layout = GetLayoutData(e.Arg[i]);
                if (layout != null)
                {
                    layout.DisplayIndex = i;
                    WriteLayoutFile(layout);
                }
            }
        }

        /// <summary>
        /// Adds the layout last, shows it in the bar and selects it (which loads it unless it is
        /// the active one), then writes its file.
        /// </summary>
        private void AddLayout(LayoutData layout)
        {
            layout.DisplayIndex = ListLayout.Count == 0 ? 0 : ListLayout.Values.Max(l => l.DisplayIndex) + 1;
            ListLayout.Add(layout.Id, layout);
            var atomMultiLayout = (Controls.MultiLayout.AtomMultiLayout)DockManager;
            atomMultiLayout.AddLayout(layout.Id, layout.Name, layout.Name);
            atomMultiLayout.SelectLayout(layout.Id);
            SaveActiveLayout();
        }

        /// <summary>
        /// The name, or the name followed by the first number that no layout has.
        /// </summary>
        private string GetNewLayoutName(string name)
        {
            var names = ListLayoutDisplayName.Values;
            string result = name;
            for (int i = 2; names.Contains(result); i++)
            {
                result = name + " " + i;
            }

            return result;
        }
        #endregion

        private void AtomMultiLayout_OnWarningClicked(object sender, EventArgs e)
        {
            if (DockManager is Controls.MultiLayout.AtomMultiLayout atomMultiLayout)
            {
                var button = MessageHelper.ShowConfirmBox(atomMultiLayout, MessageLayoutErrorTitle, MessageLayoutErreur, MessageBoxIcon.Warning);
                // Only Yes hides the warning, unsubscribes the handler and clears the incomplete
                // flag. Any other answer leaves everything as it was.
                if (button.Item1 == DialogResult.Yes)
                {
                    atomMultiLayout.IsWarningVisible = false;
                    atomMultiLayout.OnWarningClicked -= AtomMultiLayout_OnWarningClicked;
                    m_OnWarningClick = false;
                    //Layout à réévaluer en cliquant sur ce bouton
                    IsLayoutLoadIncomplete = false;
                }
            }
        }

    }
}
