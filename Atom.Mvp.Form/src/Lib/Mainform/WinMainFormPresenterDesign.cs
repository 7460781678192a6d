/*
 * Implements IPresenterWinMain as the presenter type of WinMainFormViewDesign, without holding any
 * state of its own. Several view callbacks have empty bodies. The query methods return fixed
 * answers, so the same call gives the same result whatever came before it. A derived presenter can
 * override the virtual members to supply real answers.
 */
using Atom.Core.EventArguments;
using Atom.Core.Persistence;
using Atom.Mvp.Factory;
using NLog;
using System;
using System.Collections.Generic;

namespace Atom.Mvp.Form.Lib.Mainform
{
    public class WinMainFormPresenterDesign: IPresenterWinMain
    {
        #region Implementation de IPresenterMain

        public IView ViewInterface => throw new NotImplementedException();

        public Dictionary<Guid, string> ListLayoutDisplayName => throw new NotImplementedException();


        public object Param { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        public Logger Logger => throw new NotImplementedException();

        public bool IsClosingView => throw new NotImplementedException();

        public IViewFactory ViewManager => throw new NotImplementedException();

        public void ViewFormActivated(ObjectEventArgs e)
        {

        }

        public void ViewFormDeActivate(ObjectEventArgs e)
        {

        }

        /// <summary>
        /// Lets the view close unconditionally. It is virtual, so a derived presenter can veto
        /// closing by returning false.
        /// </summary>
        public virtual bool ViewCanClose()
        {
            return true;
        }

        public void ViewCloseAsked()
        {

        }

        public void ViewLoadOption()
        {

        }


        public void ActiveViewChanged(IView e)
        {

        }

        public void ShowDockContent(object dockPanel)
        {
        }

        public void ShowView(ViewMode mode, IView parent = null)
        {
        }

        public void Refresh()
        {
        }

        public void CheckAndExecuteOnViewReady()
        {

        }

        public void OnViewReady()
        {

        }

        public void OnViewReady(EventArgs e)
        {

        }

        public void ResetParam()
        {

        }

        public AtomPersistenceData GetPersistenceData(string formName)
        {
            throw new NotImplementedException();
        }

        public void RemovePersistenceData(string formName)
        {
            throw new NotImplementedException();
        }

        public void CloseView()
        {
            throw new NotImplementedException();
        }

        public void RegisterView(IView myView)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }

        public void ViewMainCloseAsked()
        {
            throw new NotImplementedException();
        }

        public void ViewAskResfresh()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns null rather than an empty dictionary, so a caller must test for null before
        /// looking up any permission. It is virtual, so a derived presenter can answer real
        /// permission queries.
        /// </summary>
        public virtual Dictionary<int, bool> GetPermissions(IEnumerable<int> permissions, object context)
        {
            return null;
        }

        /// <summary>
        /// A virtual no-op, so loading options here leaves nothing changed. A derived presenter can
        /// override it to apply the given persistence data.
        /// </summary>
        public virtual void LoadOptions(AtomPersistenceData persistenceData)
        {
        }

        /// <summary>
        /// Returns false for any key, and SaveHiddenConfirmationMessage below keeps nothing. A key
        /// that was saved therefore still reads as not hidden.
        /// </summary>
        public bool IsHiddenConfirmationMessage(string key)
        {
            return false;
        }

        public void SaveHiddenConfirmationMessage(string key)
        {

        }

        /// <summary>
        /// Allows layout switching. It is virtual, so a derived presenter can refuse it.
        /// </summary>
        public virtual bool CanSwitchLayout()
        {
            return true;
        }
        #endregion

    }
}
