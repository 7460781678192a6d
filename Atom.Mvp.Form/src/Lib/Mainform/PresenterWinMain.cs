/*
 * Base presenter for a main window. Its constructor hooks the view's Load and Shown events, and it
 * forwards view requests to the ViewManager. It broadcasts MVP messages when the main form shows
 * and when the active view changes. On load it closes any open change log view, and subclasses
 * supply layout loading and saving.
 */
using System;
using Atom.Core;
using Atom.Core.Persistence;
using Atom.Mvp.Form.Base;
using Atom.Mvp.Form.Lib.ChangeLogForm;

namespace Atom.Mvp.Form.Lib.Mainform
{
    public abstract class PresenterWinMain<T> : Presenter<T>, IPresenterWinMain, IPresenterMain
        where T : class, IViewWinMain
    {
        protected PresenterWinMain(T aview)
            : base(aview)
        {
            View.Load += ViewLoad;
            View.Shown += ViewShown;
        }

        protected bool IsLayoutReadOnly
        {
            get { return ViewManager.LayoutManager.IsLayoutReadOnly; }
            // Writes the flag to the layout manager and the view together so both stay in step;
            // the getter reads only the manager.
            set
            {
                ViewManager.LayoutManager.IsLayoutReadOnly = value;
                View.IsLayoutReadOnly = value;
            }
        }
        
        #region VIEW INVOKATION

        public void ViewAskResfresh()
        {
            ViewManager.RefreshAllView();
        }

        public void ViewMainCloseAsked()
        {
            ViewManager.SaveAndReorderLayout();
        }

        public void ActiveViewChanged(IView e)
        {
            SendMvpMsg(MvpMsgConstant.ACTIVE_VIEW_CHANGED, e);
        }

        #endregion VIEW INVOKATION

        #region VIEW IMPLEMENTATION

        protected virtual void ViewLoad(object? sender, EventArgs e)
        {
            //Close changelog if exist
            if (ViewManager.Exist(nameof(PresenterChangeLog)))
                ViewManager.CloseView(nameof(PresenterChangeLog));
        }

        /// <summary>
        /// The main-form-showing message, with no payload, goes out before the view is raised to
        /// the top.
        /// </summary>
        protected virtual void ViewShown(object? sender, EventArgs e)
        {
            SendMvpMsg(MvpMsgConstant.MAIN_FORM_SHOWING, null);
            View.SetToTop();
        }

        // LAYOUT

        
        protected abstract void LoadActiveLayoutOption(AtomPersistenceData layoutPersistenceData);

        protected abstract AtomPersistenceData SaveActiveLayoutOption();

        #endregion

        #region METHODE / FUNCTION

        /// <summary>
        /// Shows the view of the first presenter whose unsaved changes are not ignored on closing,
        /// using its own open mode, and returns true with its tab text. A null list or no such
        /// presenter gives (false, null).
        /// </summary>
        protected (bool, string?) CheckForPendingchanges()
        {
            var viewlist = ViewManager.GetAllPresenter();
            if (viewlist == null)
                return (false, null);
            foreach (var p in viewlist)
            {
                var pending = p as IPresenterWithPendingChanges;
                if (pending != null && !pending.IgnorePendingChangesOnAppClosing && pending.HasPendingChanges)
                {
                    p.ShowView(p.ViewInterface.OpenViewMode, null);
                    return (true, p.ViewInterface?.TabText);
                }
            }

            return (false, null);
        }

        #endregion
    }
}
