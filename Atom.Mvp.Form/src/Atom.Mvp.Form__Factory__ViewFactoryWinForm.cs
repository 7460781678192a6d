/*
 * A view factory for WinForms. Its constructor installs a WinForms layout manager. It passes the
 * stored Theme to each presenter's view when that view implements IViewWinform, and it moves GUI
 * work onto the main form's thread.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Atom.Mvp;
using Atom.Mvp.Factory;
using Atom.Mvp.Form;

namespace Atom.Mvp.Form
{
    public class ViewFactoryWinForm : ViewFactoryWin
    {
        private ThemeStyle theme;

        public ViewFactoryWinForm()
        {
            base.LayoutManager = new LayoutManagerWinForm(this);
        }

        public ThemeStyle Theme
        {
            get { return theme; }
            set { theme = value; }
        }

        protected override void SetTheme(IPresenter p)
        {
            IViewWinform vu = p.ViewInterface as IViewWinform;
            // Views that do not implement IViewWinform are skipped, so they get no theme.
            if (vu != null)
            {
                vu.SetTheme(Theme);
            }
        }

        protected override void DoInGuiThread(GuiThreadTask doWork)
        {
            // Invoke takes a Delegate, so the GuiThreadTask is wrapped in a ThreadStart.
            ThreadStart threadStart = delegate { doWork(); };

            // A thread named "WorkedThread" runs the task directly. Any other thread marshals it
            // through Invoke on the main presenter's form, which waits for it to finish. If the
            // main view is not a Form, there is nothing to marshal through, so it throws.
            if (Thread.CurrentThread.Name != "WorkedThread")
            {
                System.Windows.Forms.Form f = MainPresenter.ViewInterface as System.Windows.Forms.Form;
                if (f != null)
                {
                    f.Invoke(threadStart);
                    return;
                }
                throw new InvalidOperationException("Invalid GuiThread use");
            }
            doWork();
        }

    }
}
