/*
 * Layout manager for runs with no visual dock. Layouts are only read: LoadAllLayout scans
 * LayoutFolderPath, orders the XML files by DisplayIndex into ListLayout and keeps a cloned copy
 * of each in ListLayoutOnDisk. The view, XML and options overrides do nothing, and CheckDockType
 * answers false.
 */
using Atom.Core.Data;
using Atom.Mvp.Factory;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WeifenLuo.WinFormsUI.Docking;
using static Atom.Mvp.Form.FormConstants;

namespace Atom.Mvp.Form
{
    /// <summary>
    /// Gestionaire de disposition pour les applications sans interfaces visuelles
    /// </summary>
    public class LayoutManagerWinService : LayoutManagerBase
    {
        #region Fields
        /// <summary>
        /// Délégué de création de vues.
        /// </summary>
        private readonly DeserializeDockContent m_deserializeDockContent;

        #endregion

        #region Constructors
        /// <summary>
        /// Constructeur.
        /// </summary>
        /// <param name="viewManager">Fabrique de vues.</param>
        public LayoutManagerWinService(IViewFactory viewManager) : base(viewManager)
        {
            // Bound to a method that returns null for any persist string, so no view content is
            // built.
            m_deserializeDockContent = GetContentFromPersistString;
        }

        #endregion

        #region LayoutManagement
        /// <summary>
        /// Selecting a layout does nothing here, since there are no views to restore.
        /// </summary>
        public override void LoadLayout(Guid layoutId)
        {

        }
        /// <summary>
        /// The allowRefreshActiveLayout flag is not read by this override.
        /// </summary>
        public override void LoadAllLayout(bool allowRefreshActiveLayout = true)
        {
            #region Local var
            // Keys are doubles so layouts sharing a DisplayIndex can be nudged apart instead of
            // colliding.
            var listLayoutOrder = new SortedDictionary<double, LayoutData>();
            var dataFolder = LayoutFolderPath;
            var directory = new DirectoryInfo(dataFolder);
            #endregion
            #region If directory not exist, create it
            // The folder is created on first use so GetFiles has a directory to scan.
            if (!directory.Exists)
            {
                Directory.CreateDirectory(dataFolder);
                directory = new DirectoryInfo(dataFolder);
            }
            #endregion
            #region foreach file in directory
            foreach (FileInfo fileInfo in directory.GetFiles())
            {
                // Files whose name contains BackupSuffix are not loaded as layouts.
                if (!fileInfo.Name.Contains(BackupSuffix))
                {
                    UpdateLayoutFile(fileInfo.FullName);
                    LayoutData layoutData = null;
                    using (FileXml<LayoutData> dataFile = new FileXml<LayoutData>(false))
                    {
                        #region Read File
                        dataFile.FilePath = fileInfo.FullName;
                        layoutData = dataFile.Read();
                        // A file that reads back as null is skipped.
                        if (layoutData != null)
                        {
                            // A layout with no Id gets a new one; it is written back only when
                            // layouts are writable, otherwise a fresh Id is made on every load.
                            if (layoutData.Id == Guid.Empty)
                            {
                                layoutData.Id = Guid.NewGuid();
                                if (IsLayoutWritable)
                                {
                                    dataFile.Write(layoutData);
                                }
                            }
                            double displayIndex = Convert.ToDouble(layoutData.DisplayIndex);
                            // Example: three files with DisplayIndex 2 get keys 2, 2.01 and 2.02,
                            // kept in file order.
                            while (listLayoutOrder.ContainsKey(displayIndex))
                            {
                                displayIndex += 0.01;
                            }
                            listLayoutOrder.Add(displayIndex, layoutData);
                        }
                        #endregion
                    }
                }
            }
            #endregion
            #region Update Last layout
            {
                // ListLayout is rebuilt from scratch each load, in display order.
                ListLayout.Clear();
                foreach (LayoutData layout in listLayoutOrder.Values)
                {
                    // When two files share an Id, the first in display order is kept.
                    if (!ListLayout.ContainsKey(layout.Id))
                    {
                        ListLayout.Add(layout.Id, layout);
                    }
                    if (ListLayoutOnDisk.ContainsKey(layout.Id))
                    {
                        if (!layout.Equals(ListLayoutOnDisk[layout.Id]))
                        {
                            // ListLayoutOnDisk holds clones, so later edits to ListLayout entries
                            // do not change the disk copy; an entry is replaced only when Equals
                            // finds a difference.
                            ListLayoutOnDisk[layout.Id] = (LayoutData)layout.Clone();
                        }
                    }
                    else
                    {
                        ListLayoutOnDisk.Add(layout.Id, (LayoutData)layout.Clone());
                    }
                }

                // Disk entries whose layout no longer exists are dropped; ToList takes the keys
                // first, since removing while enumerating Keys would throw.
                var listToRemove = ListLayoutOnDisk.Keys.Where(IsNotInListLayout).ToList();
                foreach (var item in listToRemove)
                {
                    ListLayoutOnDisk.Remove(item);
                }
            }
            #endregion
        }
        /// <summary>
        /// Unloading forgets both the loaded layouts and their disk copies.
        /// </summary>
        public override void UnloadCurrentLayout()
        {
            ListLayout.Clear();
            ListLayoutOnDisk.Clear();
        }
        /// <inheritdoc/>
        public override void CloseAllViews()
        {
        }
        /// <summary>
        /// Charge la disposition à partir du fichier XML.
        /// </summary>
        /// <param name="st">Stream comportant les données.</param>
        protected override void RestoreLayoutFromXml(Stream st)
        {
        }
        /// <summary>
        /// Sauvegarde la disposition dans le fichier XML.
        /// </summary>
        /// <param name="st">Stream recevant les données.</param>
        protected override void SaveLayoutToXml(Stream st)
        {
        }
        #endregion

        #region IPersistable
        /// <summary>
        /// Aucun gestionnaire de disposition n'est pris en charge sans interface visuelle.
        /// </summary>
        /// <returns>
        /// Toujours false.
        /// </returns>
        protected override bool CheckDockType()
        {
            // No dock manager type is accepted without a visual interface.
            return false;
        }
        #endregion

        #region IPersistane
        //<inheritdoc/>
        protected override void SavePersistanceDataOption(LayoutData layoutData)
        {
        }
        #endregion

        #region LayoutManagement

        /// <summary>
        /// Convertit une chaîne de caractère en dispositif.
        /// </summary>
        /// <param name="persistString">Chaîne de caractère à convertir.</param>
        /// <returns>
        /// Toujours une valeur null, aucun dispositif n'est créé.
        /// </returns>
        private IDockContent GetContentFromPersistString(string persistString)
        {
            return null;
        }
        #endregion
        #region Methode des liens dynamique
        /// <summary>
        /// Permet de vérifier si la clé est absente du dico
        /// </summary>
        /// <param name="keyStored">la clé</param>
        /// <returns>Valeur de vérité</returns>
        private bool IsNotInListLayout(Guid keyStored)
        {
            // Predicate used to find disk entries with no matching loaded layout.
            return !ListLayout.ContainsKey(keyStored);
        }
        #endregion

    }
}
