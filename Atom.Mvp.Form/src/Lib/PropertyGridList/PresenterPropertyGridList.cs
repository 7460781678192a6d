/*
 * Fixes the list item type of the presenter base to CoupleGuidText. The one-argument constructor
 * forces single selection and sets the title without a module access check, while the other
 * constructor passes the licence flag on to the base.
 */
namespace Atom.Mvp.Form.Lib.PropertyGridList
{
    using Atom.Core;

    public abstract class PresenterPropertyGridList<T> : PresenterPropertyGridBase<T, CoupleGuidText>, IPresenterPropertyGridList where T : class, IViewPropertyGridList
    {
        protected PresenterPropertyGridList(T aView)
            : base(aView)
        {
        }

        protected PresenterPropertyGridList(T aview, bool disableLicenceCheck)
            : base(aview, disableLicenceCheck)
        {
        }
    }
}
