using Atom.Core;

using DevExpress.XtraEditors.Repository;

namespace Atom.Mvp.Form.Lib.PropertyGridList
{
    /// <summary>
    /// A list of items beside a property grid, with add, duplicate, delete and save.
    /// </summary>
    public interface IViewPropertyGridBase<TListItem> : IView, IDialogService
        where TListItem : CoupleGuidText
    {
        /// <summary>
        /// The items selected in the list.
        /// </summary>
        List<TListItem> SelectedItems { get; }

        /// <summary>
        /// The objects the property grid edits.
        /// </summary>
        List<object> Items { get; set; }

        bool MultiSelect { get; set; }

        bool MultiDelete { get; set; }

        bool MultiEdit { get; set; }

        bool IsLoadingList { get; }

        void SetTitle(string title);

        void SetListItem(List<TListItem> items, TListItem itemToSelect, bool cancelAction);

        void EnableEditMode(bool enable);

        void EnablePropertyGrid(bool enable);

        void EnableButtonDelete(bool enable);

        void EnableButtonDuplicate(bool enable);

        void SetVisibleButtonDuplicate();

        void EnableAdditionalButtons(bool value);
    }

    /// <summary>
    /// The presenter behind IViewPropertyGridBase: the view reports each user action to it.
    /// </summary>
    public interface IPresenterPropertyGridBase<TListItem> : IPresenter
        where TListItem : CoupleGuidText
    {
        bool AllowDuplicate { get; set; }

        bool HasChanges { get; }

        void ViewAddItem();

        void ViewDeleteItem();

        void ViewDuplicateItem();

        void ViewItemSelectionChanged();

        void ViewListLoaded();

        bool ViewSaveItem();

        void ViewCancelChanges();

        void ViewPropertyValueChanged();

        List<TListItem> ViewGetUpdatedItem();

        void ResetSelectedProperty(string propertyName);

        void ViewSelectedObjectsSourceChanged();

        bool ViewMoveItem(IEnumerable<TListItem> items, TListItem targetItem, bool asChildOfTargetItem, bool isAfterTargetItem);
    }

    /// <summary>
    /// IViewPropertyGridBase over plain CoupleGuidText items.
    /// </summary>
    public interface IViewPropertyGridList : IViewPropertyGridBase<CoupleGuidText>
    {
    }

    public interface IPresenterPropertyGridList : IPresenterPropertyGridBase<CoupleGuidText>
    {
    }

    /// <summary>
    /// Adjusts the grid editor of a property that carries a given attribute.
    /// </summary>
    public interface IRepositoryItemAttributeHandler
    {
        RepositoryItem HandleAttribute(Attribute attribute, RepositoryItem currentRepositoryItem);
    }
}
