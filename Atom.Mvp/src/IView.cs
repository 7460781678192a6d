#region using directives

using System;
using System.Collections.Generic;
using Atom.Core.Persistence;

#endregion

namespace Atom.Mvp
{
    /// <summary>
    /// A view driven by a presenter. The factory shows, docks and closes it through this contract;
    /// the presenter registers itself with RegisterPresenter when it is built on the view.
    /// </summary>
    public interface IView
    {
        /// <summary>
        /// Name the view is known by in layouts and option storage (key plus suffix).
        /// </summary>
        string ViewName { get; set; }

        string TabText { get; set; }

        /// <summary>
        /// Mode of the last Show.
        /// </summary>
        ViewMode OpenViewMode { get; }

        bool IsViewLoaded { get; }

        event EventHandler Load;

        event EventHandler Shown;

        void RegisterPresenter(IPresenter myPresenter);

        void Show(ViewMode mode, IView parent = null);

        void ShowDockContent(object dockPanel);

        void DockViewAtPosition(ViewDockState viewDockState);

        void CloseView();

        void RefreshLocalization();

        void SetPermissions(Dictionary<int, bool> permissions);

        /// <summary>
        /// Null when the view has nothing to persist.
        /// </summary>
        AtomPersistenceData SaveOptions();

        void LoadOptions(AtomPersistenceData data);
    }
}
