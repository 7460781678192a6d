namespace Atom.Mvp.Form.Lib.PropertiesForm
{
    /// <summary>
    /// Represente un Presenter abstrait, implantant l'interface IPresenterProperties, basé sur la forme des
    /// éditeurs de propriétés de Visual Studio et de Microsoft Office
    /// </summary>
    public abstract class PresenterProperties : Presenter<IViewProperties>, IPresenterProperties
    {
        #region Implementation des champs
         
        #endregion

        #region Constructeur(s)

        /// <summary>
        /// Constructeur par défaut
        /// </summary>
        /// <param name="view">Vue</param>
        public PresenterProperties(IViewProperties view) : base(view)
        {
        }

        #endregion

        #region Implementation de Presenter

        /// <summary>
        /// Met a jour la forme des propriétés
        /// </summary>
        public override void Refresh()
        {
            // Rebuilds every tab from the view's property values.
            View.UpdateView();
        }


        #endregion

        #region Implementation de IPresenterProperties


        public abstract void ViewCancel();

        /// <summary>
        /// Returning true makes the view refresh the grid rows, for example when one value changes
        /// others. The default is false, which means no refresh.
        /// </summary>
        public virtual bool CellValueChanged(string fieldName, object value)
        {
            return false;
        }

        /// <summary>
        /// Returns true only when the values are valid; the view closes only in that case.
        /// </summary>
        public abstract bool ViewSaveProperties();

        #endregion

    }
}
