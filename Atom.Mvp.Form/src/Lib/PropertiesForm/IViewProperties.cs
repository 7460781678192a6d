using NLog;

namespace Atom.Mvp.Form.Lib.PropertiesForm
{
    /// <summary>
    /// Tabbed property grids over named objects, with Save and Cancel.
    /// </summary>
    public interface IViewProperties : IView
    {
        /// <summary>
        /// Tab name to the object its grid edits.
        /// </summary>
        SortedDictionary<string, object> PropertiesValues { get; }

        string Caption { get; set; }

        void UpdateView();

        void EnableCustomPropertySortBasedOnPropertyOrderAttribut(bool enable);
    }

    public interface IPresenterProperties : IPresenter
    {
        Logger Logger { get; }

        bool CellValueChanged(string fieldName, object value);

        void ViewCancel();

        bool ViewSaveProperties();
    }
}
