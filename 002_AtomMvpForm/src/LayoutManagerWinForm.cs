using Atom.Core;
using Atom.Core.Data;
using Atom.Core.Persistence;
using Atom.Mvp.Factory;
using Castle.MicroKernel;
using System;
using System.Collections.Generic;
using System.IO;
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

        #region Methods

        #region Layout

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
