using Atom.Core;
using Atom.Core.Security;

namespace Atom.Mvp.Form.Lib.PropertyGridList
{
    public abstract class PresenterPropertyGridBase<T, TListItem> : Presenter<T>,
        IPresenterPropertyGridBase<TListItem> where T : class, IViewPropertyGridBase<TListItem> where TListItem : CoupleGuidText
    {
        /// <summary>
        /// Liste des Modules autorisés
        /// </summary>
        protected List<Guid> _allowedModules;

        /// <summary>
        /// Indicateur de changement en cours
        /// </summary>
        private bool _hasChanges;

        /// <summary>
        /// Indicateur de changement de la sélection
        /// </summary>
        private bool _isSelectionChanged;

        /// <summary>
        /// Indicateur de nouvel objet à sauvegarder
        /// </summary>
        private bool _isNewItem;

        /// <summary>
        /// Retourne la liste du module à surcharger pour les lettrages autorisés à utiliser ce présenteur
        /// </summary>
        protected abstract List<Guid> AllowedModules { get; }

        /// <summary>
        /// Retourne le titre de la vue à surcharger
        /// </summary>
        protected abstract string ViewTitle { get; }

        /// <summary>
        /// Permet de retourner le module de ce présenteur si le module est unique pour ce présenteur
        /// </summary>
        /// <returns>Module Guid</returns>
        /// <remarks>Si Guid.Empty, permet de retourner MultipleModules</remarks>
        protected abstract Guid GetModuleId();

        /// <summary>
        /// Retourne l'objet pour l'editeur de propriété en fonction de son Id
        /// </summary>
        /// <param name="itemId">Id de l'objet</param>
        /// <returns>object</returns>
        protected abstract object GetItem(Guid itemId);

        /// <summary>
        /// Crée un nouvel objet à insérer dans l'editeur de propriété
        /// </summary>
        /// <returns>Un nouvel objet initialisé</returns>
        protected abstract object CreateNewItem();

        /// <summary>
        /// Ajoute le nouvel objet au datamanager
        /// </summary>
        /// <param name="item">Nouvel objet</param>
        protected abstract void AddItemDataManager(object item);

        /// <summary>
        /// Supprime l'objet du datamanager
        /// </summary>
        /// <param name="item">Objet a supprimer</param>
        protected abstract void DeleteItemDataManager(object item);

        /// <summary>
        /// Convertion de l'objet en CoupleGuidText
        /// </summary>
        /// <param name="item">objet à convertir</param>
        /// <returns>Guid - Text</returns>
        protected abstract TListItem ItemToCoupleGuidText(object item);

        /// <summary>
        /// Chargement de la liste des lettrages à afficher dans le listview
        /// </summary>
        /// <returns>CoupleGuidText</returns>
        protected abstract List<TListItem> InternalLoadItemList();

        /// <summary>
        /// Suppression de l'objet en fonction de l'Id, 
        /// le type de l'objet est spécifié par l'editeur de propriété
        /// </summary>
        protected abstract void InternalDeleteItem();

        protected abstract void InternalSaveItem(List<object> items);

        /// <summary>
        /// Permet de modifier un objet dupliqué avant sa sauvegarde
        /// </summary>
        /// <param name="item">Objet dupliqué</param>
        protected abstract void ModifyDuplicateItem(ref object item);

        /// <summary>
        /// Définit le mode multi sélection autorisé dans la liste de gauche
        /// </summary>
        protected PresenterPropertyGridBase(T aView)
            : base(aView, false)
        {
            // Single selection by default; only the constructor that skips the explicit licence
            // flag forces this and sets the title.
            View.MultiSelect = false;
            View.SetTitle(ViewTitle);
        }

        protected PresenterPropertyGridBase(T aview, bool disableLicenceCheck)
            : base(aview, disableLicenceCheck)
        {
            // Module access is checked only here; a presenter built with the licence check
            // disabled never runs it.
            if (!disableLicenceCheck)
            {
                List<Guid> moduleIdTestList = new List<Guid>();

                Guid moduleId = this.GetModuleId();
                // Guid.Empty means the presenter spans several modules, so each Guid from
                // GetMultipleModulesGuids is tested instead.
                if (moduleId == Guid.Empty)
                {
                    moduleIdTestList.AddRange(this.GetMultipleModulesGuids());
                }
                else
                {
                    moduleIdTestList.Add(moduleId);
                }

                // Every module in the list must pass CheckModuleAccess; an empty list passes
                // without any check.
                if (moduleIdTestList.Count > 0 && moduleIdTestList.Any(x => !AtomSecurity.CheckModuleAccess(x, this.AllowedModules)))
                {
                    throw new Exception(Lng.Translate("Accès non autorisé"));
                }
            }
        }

        /// <summary>
        /// Retourne ou définit un indicateur de doublon autorisé ou non
        /// </summary>
        public bool AllowDuplicate
        {
            get
            {
                return this._allowDuplicate;
            }
            set
            {
                this._allowDuplicate = value;
                // The view is told to refresh the duplicate button each time the flag is set, even
                // to the same value.
                this.View.SetVisibleButtonDuplicate();
            }
        }

        private bool _allowDuplicate = true;

        /// <summary>
        /// Retourne un indicateur de changment en cours
        /// </summary>
        public bool HasChanges
        {
            get
            {
                return this._hasChanges;
            }
        }

        /// <summary>
        /// Retourne un indicateur de nouvel objet
        /// </summary>
        public bool IsNewItem
        {
            get
            {
                return this._isNewItem;
            }
        }

        /// <summary>
        /// Retourne un indicateur de changment de séméction en cours
        /// </summary>
        public bool IsSelectionChanged
        {
            get
            {
                return _isSelectionChanged;
            }
        }

        /// <summary>
        /// Rebuilt on every read from the view selection; ids whose GetItem returns null are
        /// dropped, so the count can be lower than the selection.
        /// </summary>
        protected List<object> SelectedItems
        {
            get
            {
                List<object> result = new List<object> { };
                foreach (TListItem item in View.SelectedItems)
                {
                    object itemObject = this.GetItem(item.Id);
                    if (itemObject != null)
                    {
                        result.Add(itemObject);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Permet de forcer le rafraichissement des données dans l'editeur de propriété
        /// Surcharge de l'évenement Refresh de base
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            // Reloading is skipped while changes are pending, because LoadItemList returns early
            // in that case.
            this.LoadItemList(null, false);
            this.SetEditItems();
        }

        /// <summary>
        /// Met à jour la vue avec la liste d'objet sélectionné
        /// </summary>
        public void SetEditItems()
        {
            View.Items = this.SelectedItems;
        }

        /// <summary>
        /// Ajoute un nouvel objet à l'editeur de propriété
        /// </summary>
        public void ViewAddItem()
        {
            // The unsaved-change prompt runs before the new item is created, so pending edits are
            // saved or cancelled first.
            ItemViewChangedConfirmationMessage();
            object newItem = this.CreateNewItem();
            AddItemDataManager(newItem);
            this.LoadItemList(this.ItemToCoupleGuidText(newItem));

            // Marked new and dirty right after insertion, so cancelling or deleting removes it
            // from the data manager instead of keeping it.
            this._isNewItem = true;
            this.ViewPropertyValueChanged();
        }

        public virtual void ViewDeleteItem()
        {
            // A new unsaved item is simply discarded instead of going through InternalDeleteItem.
            if (CancelNewItem())
            {
                return;
            }

            List<object> itemToDelete = this.SelectedItems;
            if (itemToDelete != null && itemToDelete.Count > 0)
            {
                this.InternalDeleteItem();
            }
        }

        public void ViewDuplicateItem()
        {
            List<object> toDuplicate = this.SelectedItems;
            if (toDuplicate == null)
            {
                return;
            }

            List<object> items = new List<object>();
            object newItem;
            // Only items implementing ICloneable are duplicated; others are silently skipped, and
            // nothing is saved if none qualify.
            foreach (object item in toDuplicate)
            {
                if (item is ICloneable cloneable)
                {
                    newItem = cloneable.Clone();
                    this.ModifyDuplicateItem(ref newItem);
                    items.Add(newItem);
                }
            }

            if (items.Count > 0)
            {
                this.InternalSaveItem(items);
            }
        }

        public virtual void ViewItemSelectionChanged()
        {
            // The flag is raised only during the prompt, so a failed save caused by a selection
            // change does not leave the view in edit mode.
            this._isSelectionChanged = true;
            ItemViewChangedConfirmationMessage();
            this._isSelectionChanged = false;

            List<object> items = SelectedItems;
            View.Items = items;

            // With several items selected, editing, deleting and duplicating depend on the view's
            // MultiEdit and MultiDelete settings.
            if (items != null && items.Count > 1)
            {
                View.EnablePropertyGrid(View.MultiEdit);
                View.EnableButtonDelete(View.MultiDelete);
                View.EnableButtonDuplicate(View.MultiEdit);
            }
            else
            {
                View.EnablePropertyGrid(true);
                View.EnableButtonDelete(true);
                View.EnableButtonDuplicate(true);
            }

            View.EnableAdditionalButtons(!items.IsNullOrEmpty());
        }

        public virtual void ViewListLoaded()
        {
        }

        public virtual bool ViewSaveItem()
        {
            // Nothing to save counts as success, so callers can continue.
            if (View.Items == null || View.Items.Count == 0 || !_hasChanges)
            {
                return true;
            }

            string msgVerif = VerifData();
            if (string.IsNullOrEmpty(msgVerif))
            {
                // Flags are cleared before InternalSaveItem, which lets a reload triggered by the
                // save get past the _hasChanges guard in LoadItemList.
                _isNewItem = false;
                ViewHasChanges(false);
                InternalSaveItem(View.Items);
                return true;
            }
            else
            {
                // After a selection change the dirty state is dropped even though validation
                // failed.
                ViewHasChanges(!_isSelectionChanged);
                View.DisplayMessage(Lng.Translate("Message"), msgVerif, Atom.Core.ViewMessageType.Warning);
                return false;
            }
        }

        public virtual void ViewCancelChanges()
        {
            // Changes are cleared first; otherwise LoadItemList would return early and the list
            // would not be reloaded.
            ViewHasChanges(false);

            if (!CancelNewItem())
            {
                this.LoadItemList(null, true);
            }
        }

        public virtual void ViewPropertyValueChanged()
        {
            ViewHasChanges(true);
        }

        public List<TListItem> ViewGetUpdatedItem()
        {
            List<TListItem> result = new List<TListItem>();

            foreach (object item in View.Items)
            {
                result.Add(ItemToCoupleGuidText(item));
            }
            return result;
        }

        public void ResetSelectedProperty(string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName))
            {
                System.Reflection.PropertyInfo propInfo;
                foreach (object item in View.Items)
                {
                    // Assumes every item exposes the property; an item without it makes
                    // GetProperty return null and the next line throws.
                    propInfo = item.GetType().GetProperty(propertyName);
                    if (propInfo.PropertyType.IsValueType)
                    {
                        // Value types are reset to their default, such as 0 or false; reference
                        // types are reset to null.
                        propInfo.SetValue(item, Activator.CreateInstance(propInfo.PropertyType));
                    }
                    else
                    {
                        propInfo.SetValue(item, null);
                    }
                }

                ViewHasChanges(true);
            }
        }

        /// <summary>
        /// Notification que la source des objets sélectionnés engendre un changement, tel que l'ajout d'une nouvelle source d'objet.
        /// Permet de mettre à jour les cache des informations de la vue pour refléter les changements.
        /// </summary>
        public virtual void ViewSelectedObjectsSourceChanged()
        {
        }

        /// <summary>
        /// Deplacement et association d'une liste d'objet à un autre objet.
        /// </summary>
        /// <param name="targetItem">Objet de destination</param>
        /// <param name="asChildOfTargetItem">Indique le déplacement d'un groupe d'élément dans un groupe</param>
        public virtual bool ViewMoveItem(IEnumerable<TListItem> items, TListItem targetItem, bool asChildOfTargetItem, bool isAfterTargetItem)
        {
            //Implémenter dans les présenters concrets au besoin
            return false;
        }

        /// <summary>
        /// Used only when GetModuleId returns Guid.Empty; the empty default means no module is
        /// checked.
        /// </summary>
        protected virtual IEnumerable<Guid> GetMultipleModulesGuids()
        {
            return new List<Guid>();
        }

        /// <summary>
        /// Permet de charger la liste dans l'editeur de propriété
        /// </summary>
        /// <remarks>Les éléments sont spécifié dans le core du module, Lettrage, Grille, etc.</remarks>
        protected void LoadItemList(TListItem itemToSelect, bool cancelAction = false)
        {
            // Does nothing while edits are unsaved, so the list never replaces items still being
            // edited.
            if (this._hasChanges)
            {
                return;
            }

            this.View.SetListItem(this.InternalLoadItemList(), itemToSelect, cancelAction);
        }

        /// <summary>
        /// Permet de vérifier la validité des données dans le datamanager
        /// </summary>
        /// <returns>Vide si OK sinon message d'erreur</returns>
        protected virtual string VerifData()
        {
            return string.Empty;
        }

        /// <summary>
        /// Indique la présence de modification dans la vue
        /// </summary>
        private void ViewHasChanges(bool status)
        {
            this._hasChanges = status;
            this.View.EnableEditMode(status);
        }

        /// <summary>
        /// Demande confirmation si des données ne sont pas sauvegardées
        /// </summary>
        private void ItemViewChangedConfirmationMessage()
        {
            // No prompt when nothing changed, during a list load or when no item is displayed.
            if (!this._hasChanges || View.IsLoadingList || View.Items == null || View.Items.Count == 0)
            {
                return;
            }

            // The answer comes back through SaveBeforeClose: true saves and false cancels.
            this.View.ShowConfirmationMessage(Lng.Translate("Voulez-vous sauvegarder les modifications avant de quitter ?"), SaveBeforeClose);
        }

        /// <summary>
        /// Reçoit la confirmation d'enregistrer les données en cours
        /// </summary>
        /// <param name="saveMessageResult">True pour enregistrer</param>
        private void SaveBeforeClose(bool saveMessageResult)
        {
            if (saveMessageResult)
            {
                ViewSaveItem();
            }
            else
            {
                ViewCancelChanges();
            }
        }

        private bool CancelNewItem()
        {
            // Supprimer le nouvel élément s'il annule
            if (_isNewItem == true)
            {
                this._isNewItem = false;
                // Assumes the new item is the first displayed item, which holds because adding
                // selects it on its own.
                DeleteItemDataManager(View.Items.FirstOrDefault());
                LoadItemList(null);
                return true;
            }

            return false;
        }
    }
}
