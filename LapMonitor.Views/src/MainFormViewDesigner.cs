/*
 * Declares the main window's designer base, bound to the main-form presenter, and a toolbar whose
 * quick-customization menu is changed after the base class builds it: two scale-limit entries are
 * hidden and an entry with a blank caption is given a readable one.
 */
using System.Windows.Forms;
using Atom.Mvp;
using Atom.Mvp.Form;
using Atom.Mvp.Form.Lib.Mainform;
using LapMonitor.IViews;
using Atom.Core.Helper;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using DevExpress.XtraBars.InternalItems;
using Atom.Settings;

namespace LapMonitor.Views
{
    public class MainFormViewDesigner : ViewWinMain<IPresenterMainForm>
    {
        #region Ctor

        /// <summary>
        /// Constructor.
        /// </summary>
        public MainFormViewDesigner()
        {
        }

        #endregion
    }

    internal class CustomBar : Bar
    {
        /// <summary>
        /// Runs the base build first so the menu links exist before they are hidden or renamed. If
        /// the first link is not a sub-menu, the menu is left as built.
        /// </summary>
        protected override void CreateQuickCustomizationLinksCore(BarSubItem item, bool addCustomizeButton)
        {
            base.CreateQuickCustomizationLinksCore(item, addCustomizeButton);
            var itemCountMenu = item.ItemLinks[0].Item as BarSubItem;
            if (itemCountMenu != null)
            {
                foreach (BarQMenuCustomizationItemLink link in itemCountMenu.ItemLinks)
                {
                    if (link.InnerLink != null)
                    {
                        if (link.InnerLink.Caption == "Global H scale min" || link.InnerLink.Caption == "Global H scale max")
                        {
                            link.Visible = false;
                        }
                        if (link.InnerLink.Caption == " ")
                        {
                            link.Caption = "Horizontal scale type";
                        }
                    }
                }
            }
        }
    }
}
