/*
 * Windows view base typed on IPresenterProperties, with no members. ViewProperties derives from
 * it.
 */
namespace Atom.Mvp.Form.Lib.PropertiesForm
{
    public class ViewPropertiesDesign : ViewWin<IPresenterProperties>
    {
    }
}
