using DevExpress.XtraBars;

namespace Atom.Mvp.Form.Helpers
{
    public static class DxEditHelper
    {
        /// <summary>
        /// Returns the current display string for the associated edit control's value.
        /// </summary>
        /// <param name="barEditItem">The <see cref="BarEditItem"/> instance containing the edit control and value to retrieve the display text
        /// for.</param>
        /// <returns>A string representing the current display text for the value held by the edit control. The returned string
        /// depends on the formatting and value of the underlying edit control.</returns>
        public static string GetCurrentDisplayText(this BarEditItem barEditItem) => barEditItem.Edit.GetDisplayText(barEditItem.EditValue);
    }
}
