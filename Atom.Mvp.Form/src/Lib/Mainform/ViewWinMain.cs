/*
 * Base main window for an MVP WinForms app: a DevExpress toolbar form that holds a multi-layout
 * area, four edge panels and a title bar carrying an icon, the title text and a server-status
 * icon. The presenter of type T is attached through Presenter or RegisterPresenter, and it drives
 * dialogs, closing, activation and load callbacks. Calls from other threads pass through
 * InvokeMethode, which runs them on the form's thread and drops them once the shared volatile flag
 * exited is set. CloseView and OnFormClosing use isClosing, exited and formClosingRaised together,
 * so a close the user starts is handed to the presenter and FormClosing is raised once. Derived
 * views override the virtual hooks for options, theme, permissions, read-only display and
 * copy/paste.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Atom.Core;
using Atom.Core.EventArguments;
using Atom.Core.Persistence;
using Atom.Mvp.Form.Controls;
using Atom.Mvp.Form.Controls.MultiLayout;
using Atom.Mvp.Form.Lib;
using DevExpress.Utils.Svg;
using DevExpress.XtraBars;
using DevExpress.XtraBars.ToolbarForm;
using Atom.Mvp.Form.Themes;
using DevExpress.Utils;
using NLog;

namespace Atom.Mvp.Form.Lib.Mainform
{
    /// <summary>
    /// Generic view whose Presenter is typed as T. RegisterPresenter casts the IPresenter it
    /// receives to T and throws InvalidCastException when it is another type.
    /// </summary>
    public class ViewWinMain<T> : DevExpress.XtraBars.ToolbarForm.ToolbarForm, IViewWinform, IView, IDialogService, ITheme, IViewWinMain
        where T : IPresenterWinMain
    {
        /// <summary>
        /// Assigned in the constructor. GetLogger falls back to a null logger if this is ever null.
        /// </summary>
        private readonly Logger logger;

        /// <summary>
        /// Plain control that is never added to the form. GetImage reads the device DPI from it to
        /// scale SVG images.
        /// </summary>
        private readonly Control dpiReferenceControl = new Control();

        /// <summary>
        /// Volatile because it is read from worker threads in InvokeMethode. It is set to true by
        /// CloseView and OnFormClosing, and set back to false when a user close is refused.
        /// </summary>
        private volatile bool exited;

        protected Atom.Mvp.Form.Controls.MultiLayout.AtomMultiLayout AtomMultiLayout;
        protected System.Windows.Forms.Panel panelBottom;
        protected System.Windows.Forms.Panel panelRight;
        protected System.Windows.Forms.Panel panelLeft;
        protected System.Windows.Forms.Panel panelTop;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip editContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private DevExpress.XtraBars.ToolbarForm.ToolbarFormControl toolbarFormControl;
        private DevExpress.XtraBars.ToolbarForm.ToolbarFormManager toolbarFormManager;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        protected DevExpress.XtraBars.BarStaticItem barStaticItemServerStatusIcon;
        private DevExpress.XtraBars.BarStaticItem toolbarTitleStaticItem;
        private DevExpress.XtraBars.BarStaticItem mainIcon;

        public ViewWinMain()
        {
            logger = LogManager.GetCurrentClassLogger();

            // InitializeComponent attaches Deactivate and Leave to WinFormView_Leave and Activated
            // and Enter to WinFormView_Enter. The four removals below run after it.
            InitializeComponent();
            // Milliseconds CloseView waits in Thread.Join after closing from another thread.
            WaitCloseTime = 5000;
            // Removes the Deactivate and Activated handlers added by the designer. The Enter and
            // Leave removals name the other handler, so they remove nothing, and Enter and Leave
            // still call WinFormView_Enter and WinFormView_Leave.
            base.Deactivate -= new System.EventHandler(WinFormView_Leave);
            base.Activated -= new System.EventHandler(WinFormView_Enter);
            base.Enter -= new System.EventHandler(WinFormView_Leave);
            base.Leave -= new System.EventHandler(WinFormView_Enter);

            // Click handlers are attached here rather than in the designer, and Dispose detaches
            // these same three.
            renameToolStripMenuItem.Click += new System.EventHandler(renameToolStripMenuItem_Click);
            copyToolStripMenuItem.Click += new EventHandler(CopyToolStripMenuItem_Click);
            pasteToolStripMenuItem.Click += new EventHandler(PasteToolStripMenuItem_Click);

        }

        #region IViewWinform methods

        /// <summary>
        /// Backed by the form's Name, which GetPersistStringFromContent also returns and CloseView
        /// passes when saving persistence options.
        /// </summary>
        public string ViewName
        {
            get { return base.Name; }
            set
            {
                base.Name = value;
                // Presenter must be assigned before ViewName is set, because the setter calls it
                // at once.
                this.Presenter.ViewLoadOption();
            }
        }

        #region "Theme"

        /// <summary>
        /// Stored by SetTheme even for styles that SetTheme leaves unpainted.
        /// </summary>
        private ThemeStyle theme;
        public ThemeStyle Theme
        {
            get { return theme; }
        }
        #endregion

        /// <summary>
        /// Set to 5000 in the constructor and read only by CloseView.
        /// </summary>
        private int userWaitcloseTime;

        /// <summary>
        /// Time in ms to wait for while trying to close the view before giving up on the thread.
        /// </summary>
        public int WaitCloseTime
        {
            get { return userWaitcloseTime; }
            set { userWaitcloseTime = value; }
        }

        #region Rename, copy, Paste TabPage
        /// <summary>
        /// Defaults to false, so the edit context menu is not attached until this is set to true.
        /// </summary>
        private bool ActivateRenameCopyPasteMenuOnTabPagePrv;
        public bool ActivateRenameCopyPasteMenuOnTabPage
        {
            get
            {
                return ActivateRenameCopyPasteMenuOnTabPagePrv;
            }
            set
            {
                // Acts only on a change. True attaches editContextMenuStrip as the form's
                // ContextMenuStrip and false detaches it.
                if (ActivateRenameCopyPasteMenuOnTabPagePrv != value)
                {
                    ActivateRenameCopyPasteMenuOnTabPagePrv = value;
                    if (value)
                    {
                        this.ContextMenuStrip = editContextMenuStrip;
                    }
                    else
                    {
                        this.ContextMenuStrip = null;
                    }
                }
            }
        }

        /// <summary>
        /// Set by Show and ShowDockContent. CloseView saves persistence options only when this is
        /// not NonModal.
        /// </summary>
        private ViewMode _openViewMode;

        public ViewMode OpenViewMode => _openViewMode;

        private void DefineOpenViewMode(ViewMode omode)
        {
            _openViewMode = omode;
        }
        #endregion

        /// <summary>
        /// Assigning a presenter also runs ActivateMenuValidation. That call does nothing unless
        /// ActivateMainFormValidation is already true, so set the flag first.
        /// </summary>
        private T _presenter;
        public T Presenter
        {
            get { return _presenter; }
            set
            {
                _presenter = value;
                ActivateMenuValidation();
            }
        }

        #region Property

        /// <summary>
        /// Enables ActivateMenuValidation and DisactivateMenuValidation. Defaults to false.
        /// </summary>
        private bool _activateMainFormValidation;
        public bool ActivateMainFormValidation
        {
            get { return _activateMainFormValidation; }
            set { _activateMainFormValidation = value; }
        }

        private bool AllowTitleRenamePrv;
        /// <summary>
        /// Toggles the visibility of the Rename menu item as well. The click handler also needs
        /// ActivateRenameCopyPasteMenuOnTabPage to be true.
        /// </summary>
        public bool AllowTitleRename
        {
            get { return AllowTitleRenamePrv; }
            set
            {
                AllowTitleRenamePrv = value;
                renameToolStripMenuItem.Visible = value;
            }
        }

        private bool AllowViewCopyPrv;
        /// <summary>
        /// Shows or hides the Copy menu item. OnViewCopy runs only when this flag and
        /// ActivateRenameCopyPasteMenuOnTabPage are both true.
        /// </summary>
        public bool AllowViewCopy
        {
            get { return AllowViewCopyPrv; }
            set
            {
                AllowViewCopyPrv = value;
                copyToolStripMenuItem.Visible = value;
            }
        }

        private bool AllowViewPastePrv;
        /// <summary>
        /// Shows or hides the Paste menu item, under the same two-flag rule as copy.
        /// </summary>
        public bool AllowViewPaste
        {
            get { return AllowViewPastePrv; }
            set
            {
                AllowViewPastePrv = value;
                pasteToolStripMenuItem.Visible = value;
            }
        }

        public ContextMenuStrip EditContextMenuStrip => editContextMenuStrip;

        /// <summary>
        /// ReadOnly status of view, will call DisplayReadOnlyView override method.
        /// </summary>
        private bool ReadOnlyViewPrv;
        /// <summary>
        /// Every assignment, including one to the current value, calls DisplayReadOnlyView.
        /// EnabledControl reads this flag to force controls off.
        /// </summary>
        public bool ReadOnlyView
        {
            get { return ReadOnlyViewPrv; }
            set
            {
                ReadOnlyViewPrv = value;
                DisplayReadOnlyView(value);
            }
        }

        // TabText is rewritten to Text because TabText was not flexible enough
        // for our purpose
        public string TabText
        {
            get { return this.Text; }
            set { this.Text = value; }
        }

        /// <summary>
        /// Each assignment also copies the text into the toolbar title item, including the
        /// designer's assignment in InitializeComponent.
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                SetMainTitleBarWithFormTextAndShowText();
            }
        }

        /// <summary>
        /// Hides the inherited ShowText so that every change also updates the toolbar title item.
        /// </summary>
        public bool ShowText
        {
            get { return base.ShowText; }
            set
            {
                base.ShowText = value;
                SetMainTitleBarWithFormTextAndShowText();
            }
        }

        /// <summary>
        /// Set to true in ViewWin_Load after the presenter's ready callback has run.
        /// </summary>
        private bool viewLoaded = false;
        public bool IsViewLoaded
        {
            get { return viewLoaded; }
        }

        /// <summary>
        /// Computed on each read. DisplayWarningMessage and DisplayReport multiply dialog sizes by
        /// it.
        /// </summary>
        public float DpiScaleFactor => ControlHelper.GetDpiCorrection(this);

        #endregion

        #region Layout

        [Category("Atom")]
        [DefaultValue(true)]
        [Browsable(true)]
        [DisplayName("LayoutTabIsVisible")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool LayoutTabIsVisible
        {
            // Forwards straight to the multi-layout control. The setter runs only the control's
            // own logic.
            get { return AtomMultiLayout.LayoutTabIsVisible; }
            set { AtomMultiLayout.LayoutTabIsVisible = value; }
        }
        public ILayoutControl MainDockPanel => AtomMultiLayout;

        public List<string> ListLayout => AtomMultiLayout.ListLayout;

        /// <summary>
        /// Passes the read-only state through to the layout control. It is separate from
        /// ReadOnlyView.
        /// </summary>
        public bool IsLayoutReadOnly
        {
            get
            {
                return AtomMultiLayout.IsReadOnly;
            }
            set
            {
                AtomMultiLayout.IsReadOnly = value;
            }
        }
        #endregion

        #endregion

        #region IViewWinform Members

        /// <summary>
        /// Prevent Viewwin with this name to be close twice while quitting application
        /// With a standard CloseView and different view closing the same Viewwin QuittViewWin
        /// could be called twice.
        /// </summary>
        private bool isClosing = false;

        /// <summary>
        /// Set once FormClosing is raised for a close that goes ahead, so the close made by
        /// CloseView inside a user's close raises it once.
        /// </summary>
        private bool formClosingRaised;

        /// <summary>
        /// Returns the class logger, or a logger that writes nothing when the field is null.
        /// </summary>
        private Logger GetLogger()
        {
            if (logger == null)
            {
                return LogManager.CreateNullLogger();
            }
            return logger;
        }

        /// <summary>
        /// Records the mode first, because CloseView decides from OpenViewMode whether to save
        /// options.
        /// </summary>
        public void Show(ViewMode mode, IView parent = null)
        {
            DefineOpenViewMode(mode);
            switch (mode)
            {
                case ViewMode.NonModal:
                    Show();
                    break;
                case ViewMode.Modal:
                    // If parent is not an IWin32Window, the cast gives null and the dialog gets no
                    // explicit owner.
                    TopLevel = true;

                    ShowDialog(parent as IWin32Window);
                    break;

                case ViewMode.NonModalThread:
                    TopLevel = true;
                    // Shows the form from a new STA thread without waiting for that thread.
                    RecreateViewForWindows(parent);
                    break;
                case ViewMode.ModalThread:
                    TopLevel = true;
                    // Also uses a new STA thread, but waits for it to finish before returning.
                    RecreateViewForModal(parent);
                    break;
                case ViewMode.Popup:
                    // Popup mode keeps the window above others and gives it a tool-window border.
                    TopMost = true;
                    FormBorderStyle = FormBorderStyle.SizableToolWindow;

                    Show();
                    break;
                default:
                    Show();
                    break;

            }
        }

        /// <summary>
        /// Ignores dockPanel and shows the form as a normal non-modal window.
        /// </summary>
        public void ShowDockContent(object dockPanel)
        {
            DefineOpenViewMode(ViewMode.NonModal);
            Show();
        }

        public void DockViewAtPosition(ViewDockState viewDockState)
        {
            // Empty method to be compatible with DockView interface.
        }

        /// <summary>
        /// Sets isClosing before Close, so the OnFormClosing call that Close triggers lets the
        /// close go ahead and does not pass it back to the presenter. Setting exited also makes any
        /// later InvokeMethode calls return without running.
        /// </summary>
        public void CloseView()
        {
            isClosing = true;
            exited = true;
            Thread thread = null;
            // Runs on the form's thread. It turns off menu validation, records the current thread,
            // saves layout options for every mode except NonModal, and then closes.
            MethodInvoker del = delegate
            {
                DisactivateMenuValidation();
                thread = Thread.CurrentThread;
                if ((OpenViewMode != ViewMode.NonModal) && (Presenter != null))
                {
                    Presenter.ViewManager?.LayoutManager?.SaveGlobalPersistenceDataOptions(OpenViewMode, ViewName, SaveOptions());
                }
                // For a modal form with an owner, the owner is kept before Close and selected
                // afterwards, so focus goes back to it.
                if (Modal && Owner != null)
                {
                    System.Windows.Forms.Form owner = Owner;
                    Close();
                    owner?.Select();
                }
                else
                {
                    Close();
                }
            };
            if (InvokeRequired)
            {
                // Invoke blocks until the delegate has run. Join then waits up to WaitCloseTime ms
                // for the thread that ran the close to end.
                Invoke(del);
                thread?.Join(WaitCloseTime);
            }
            else
            {
                del.Invoke();
            }
        }

        /// <summary>
        /// This will refresh culture of all controls and sub-controls
        /// </summary>
        public void RefreshLocalization()
        {
            // Uses the calling thread's UI culture. The resource manager is built for the runtime
            // type, so a derived view reads its own resources.
            CultureInfo currentCulture = Thread.CurrentThread.CurrentUICulture;
            Refresh(this, new ComponentResourceManager(this.GetType()), currentCulture);
        }

        /// <summary>
        /// This will set all controls authorizations once user is logged
        /// </summary>
        public virtual void SetViewAuthorization(MvpUserLevel userLevel)
        {
        }

        /// <summary>
        /// Hook for derived views. The base does nothing with the permission map.
        /// </summary>
        public virtual void SetPermissions(Dictionary<int, bool> permissions)
        {

        }

        /// <summary>
        /// The base returns null, and CloseView passes that value on to the layout manager.
        /// </summary>
        public virtual AtomPersistenceData SaveOptions()
        {
            return null;
        }

        public virtual void LoadOptions(AtomPersistenceData data)
        {
        }

        /// <summary>
        /// Explicit IView events that forward to the form's own Load and Shown events.
        /// </summary>
        event EventHandler IView.Load
        {
            add { base.Load += value; }
            remove { base.Load -= value; }
        }

        event EventHandler IView.Shown
        {
            add { base.Shown += value; }
            remove { base.Shown -= value; }
        }
        #endregion

        #region IDialog Service

        public void DisplayMessage(string title, string message, ViewMessageType msgType, string key = null, IView owner = null)
        {
            MessageBoxIcon icon;
            // Maps the message type to an icon. Information and any unknown type both use the
            // information icon.
            switch (msgType)
            {
                case ViewMessageType.Error:
                    icon = MessageBoxIcon.Error;
                    break;
                case ViewMessageType.Warning:
                    icon = MessageBoxIcon.Warning;
                    break;
                case ViewMessageType.Information:
                default:
                    icon = MessageBoxIcon.Information;
                    break;
            }

            MethodInvoker del = delegate
            {
                // if key is not null, we use the method DisplayConfirmationDialogWithKey,
                // otherwise use normal messageBox
                if (key != null)
                {
                    // A message with a key is skipped entirely once the presenter reports that key
                    // as hidden. Otherwise the box offers a do-not-show-again check that saves the
                    // key.
                    if (!Presenter.IsHiddenConfirmationMessage(key))
                    {
                        IWin32Window owner2 = this;
                        // A Form passed as owner becomes the dialog owner. Any other IView, or
                        // null, leaves this form as the owner.
                        if (owner is System.Windows.Forms.Form form)
                        {
                            owner2 = form;
                        }

                        ConfirmBox confirmationWindow = new ConfirmBox(title, message, icon, true, LanguageCodeEnum.Ok);
                        confirmationWindow.ShowDialog(owner2);
                        if (confirmationWindow.IsDoNotShowAgainChecked)
                        {
                            Presenter.SaveHiddenConfirmationMessage(key);
                        }
                    }
                }
                else
                {
                    if (owner is System.Windows.Forms.Form form)
                    {
                        MessageHelper.ShowMessageBox(form, message, title, MessageBoxButtons.OK, icon);
                        return;
                    }

                    MessageHelper.ShowMessageBox(message, title, MessageBoxButtons.OK, icon);
                }
            };
            // Runs through InvokeMethode, so no message is shown once the view has exited.
            InvokeMethode(del);
        }

        /// <summary>
        /// Display a window to be confirmed by user
        /// </summary>
        /// <param name="title">Window Title</param>
        /// <param name="message">Window Message</param>
        /// <param name="expectedValidationCode">Expected validation code</param>
        /// <param name="callbackResponse">Call back to get the result as True is Confirm is pressed else result will be False</param>
        /// <param name="isOkDefaultButton">If true, OK button will be focussed by default, else Cancel button will be focussed by default</param>
        /// <param name="icon">Icon to display in confirmation box when provided</param>
        /// <param name="btOkName">Override default OK text</param>
        /// <param name="btCancelName">Override default Cancel text</param>
        public void ShowConfirmationMessageWithCode(string title, string message, string expectedValidationCode, Action<bool> callbackResponse, bool isOkDefaultButton, ConfirmationMessageIcon icon
            , string btOkName = "Ok", string btCancelName = "Cancel")
        {
            // Assigned inside the delegate and read after Invoke returns. This works because
            // Invoke runs the delegate synchronously.
            bool dialogResult = false;
            MethodInvoker del = delegate
            {
                ConfirmBoxWithValidationCode confirmBox = new ConfirmBoxWithValidationCode(title, message, expectedValidationCode, isOkDefaultButton, icon, btOkName, btCancelName);
                dialogResult = (confirmBox.ShowDialog(this) == DialogResult.OK);
            };
            try
            {
                // Always uses Invoke, even on the form's own thread. If the form is disposed, the
                // ObjectDisposedException is caught and the callback is never called.
                Invoke(del);
                callbackResponse?.Invoke(dialogResult);
            }
            catch (ObjectDisposedException e)
            {
                // The user closed the form in the meantime, don't care
            }
        }

        /// <summary>
        /// The icon is passed as an int and cast back to MessageBoxIcon. The check box is shown
        /// only when a key is given.
        /// </summary>
        public void ShowConfirmationMessage(string message, Action<bool> callbackResponse, int icon = (Int16)(MessageBoxIcon.Question), string title = "Confirmation", string key = null)
        {
            bool result = false;
            MethodInvoker del = delegate
            {
                ConfirmBox confirmBox = new ConfirmBox(title, message, (MessageBoxIcon)icon, (key != null));
                result = (confirmBox.ShowDialog(this) == DialogResult.Yes);
                // for checkBox "Do not display message again"
                if ((key != null) && (confirmBox.IsDoNotShowAgainChecked))
                {
                    Presenter.SaveHiddenConfirmationMessage(key);
                }
            };
            try
            {
                // A key already marked hidden returns true at once without showing anything.
                // Otherwise the callback gets true only for a Yes answer.
                if (key != null && this.Presenter.IsHiddenConfirmationMessage(key))
                {
                    result = true;
                }
                else
                {
                    if (InvokeRequired)
                    {
                        Invoke(del);
                    }
                    else
                    {
                        del.Invoke();
                    }
                }
                // The callback runs on the caller's thread after the dialog has closed. It is
                // skipped if the form was disposed.
                callbackResponse?.Invoke(result);
            }
            catch (ObjectDisposedException e)
            {
                // The user closed the form in the meantime, don't care
            }
        }

        /// <summary>
        /// Same flow as the overload above, but the Yes and No captions are replaced and focus can
        /// start on No.
        /// </summary>
        public void ShowConfirmationMessage(string message, string btYesText, string btNoText, Action<bool> callbackResponse, int icon = (Int16)(MessageBoxIcon.Question), string title = "Confirmation", string key = null, bool focusNoButton = false)
        {
            bool result = false;
            MethodInvoker del = delegate
            {
                ConfirmBox confirmBox = new ConfirmBox(title, message, (MessageBoxIcon)icon, (key != null));
                confirmBox.BtYesText = btYesText;
                confirmBox.BtNoText = btNoText;
                if (focusNoButton) { confirmBox.FocusNoButton(); }
                result = (confirmBox.ShowDialog(this) == DialogResult.Yes);
                // for checkBox "Do not display message again"
                if ((key != null) && (confirmBox.IsDoNotShowAgainChecked))
                {
                    Presenter.SaveHiddenConfirmationMessage(key);
                }
            };
            try
            {
                // A hidden key still answers true here, even when focusNoButton marks No as the
                // safer default.
                if (key != null && this.Presenter.IsHiddenConfirmationMessage(key))
                {
                    result = true;
                }
                else
                {
                    if (InvokeRequired)
                    {
                        Invoke(del);
                    }
                    else
                    {
                        del.Invoke();
                    }
                }
                callbackResponse?.Invoke(result);
            }
            catch (ObjectDisposedException e)
            {
                // The user closed the form in the meantime, don't care
            }
        }

        /// <summary>
        /// Shows three buttons. Retry maps to Cancel, and any result other than Retry, Yes or No
        /// keeps the default No.
        /// </summary>
        public void ShowConfirmationMessage3Buttons(string message, string[] buttonNames, Action<ConfirmationDialogResult> callbackResponse,
            int icon = (Int16)(MessageBoxIcon.Question), string title = "Confirmation", string key = null)
        {
            ConfirmationDialogResult result = ConfirmationDialogResult.No;
            MethodInvoker del = delegate
            {
                // Validated inside the delegate. When it runs through Invoke, the
                // ArgumentException comes back to the caller and is not caught below.
                if (buttonNames is null || buttonNames.Length != 3)
                {
                    throw new ArgumentException("Number of button names should be equal to 3");
                }
                ConfirmBox confirmBox = new ConfirmBox(title, message, buttonNames, (MessageBoxIcon)icon, (key != null));

                switch (confirmBox.ShowDialog(this))
                {
                    case DialogResult.Retry:
                        result = ConfirmationDialogResult.Cancel;
                        break;
                    case DialogResult.Yes:
                        result = ConfirmationDialogResult.Yes;
                        break;
                    case DialogResult.No:
                        result = ConfirmationDialogResult.No;
                        break;
                }
                // for checkBox "Do not display message again"
                if ((key != null) && (confirmBox.IsDoNotShowAgainChecked))
                {
                    Presenter.SaveHiddenConfirmationMessage(key);
                }
            };
            try
            {
                if (key != null && this.Presenter.IsHiddenConfirmationMessage(key))
                {
                    // A hidden key answers Yes without showing the dialog.
                    result = ConfirmationDialogResult.Yes;
                }
                else
                {
                    if (InvokeRequired)
                    {
                        Invoke(del);
                    }
                    else
                    {
                        del.Invoke();
                    }
                }
                callbackResponse?.Invoke(result);
            }
            catch (ObjectDisposedException e)
            {
                // The user closed the form in the meantime, don't care
            }
        }

        /// <summary>
        /// The callback gets true only when the box closes with OK.
        /// </summary>
        public void ShowUserProofWarningBox(string title, string message, Action<bool> callbackResponse)
        {
            bool result = false;
            MethodInvoker del = delegate
            {
                UserProofWarningBox confirmBox = new UserProofWarningBox(title, message);
                result = (confirmBox.ShowDialog(this) == DialogResult.OK);
            };

            try
            {
                if (InvokeRequired)
                {
                    Invoke(del);
                }
                else
                {
                    del.Invoke();
                }
                callbackResponse?.Invoke(result);
            }
            catch (ObjectDisposedException e)
            {
                // The user closed the form in the meantime, don't care
            }
        }

        /// <summary>
        /// Sets the cursor on the form's thread. The change is dropped once the view has exited.
        /// </summary>
        public void SetWaitCursor(bool enabled)
        {
            MethodInvoker del = delegate
            {
                if (enabled)
                {
                    Cursor = Cursors.WaitCursor;
                }
                else
                {
                    Cursor = Cursors.Default;
                }
            };
            InvokeMethode(del);
        }

        #endregion

        #region ITheme

        public virtual void SetTheme(ThemeStyle theme)
        {
            this.theme = theme;
            // The VS2013 styles reuse the VS2015 colours. Any other style is stored but leaves
            // BackColor unchanged.
            switch (theme)
            {
                case ThemeStyle.VS2013Light:
                case ThemeStyle.VS2015Light:
                    this.SetThemeVS2015Light();
                    break;
                case ThemeStyle.VS2013Dark:
                case ThemeStyle.VS2015Dark:
                    this.SetThemeVS2015Dark();
                    break;
            }
        }
        protected virtual void SetThemeVS2015Light()
        {
            BackColor = ColorVS2015Light.Light;
        }

        protected virtual void SetThemeVS2015Dark()
        {
            BackColor = ColorVS2015Dark.Dark;
        }
        #endregion

        #region Utility method helpers

        #region Invoke Method

        /// <summary>
        /// Runs the delegate synchronously on the form's thread.
        /// </summary>
        public void InvokeMethode(MethodInvoker uiDelegate)
        {
            InvokeMethode(uiDelegate, false);
        }

        /// <summary>
        /// Queues the delegate with BeginInvoke when called from another thread. On the form's own
        /// thread it still runs inline.
        /// </summary>
        public void InvokeMethodeAsync(MethodInvoker uiDelegate)
        {
            InvokeMethode(uiDelegate, true);
        }

        private void InvokeMethode(MethodInvoker uiDelegate, bool async)
        {
            // Once the view has exited, every delegate is dropped, so callers must not rely on it
            // running.
            if (exited)
            {
                return;
            }

            if (InvokeRequired)
            {
                try
                {
                    if (async)
                    {
                        BeginInvoke(uiDelegate);
                    }
                    else
                    {
                        Invoke(uiDelegate);
                    }
                }
                catch (ObjectDisposedException ex)
                {
                    // A disposed form is logged as fatal only when the view has not exited. A
                    // NullReferenceException is discarded.
                    if (!exited)
                    {
                        GetLogger().Fatal<ObjectDisposedException>(ex.Message, ex);
                    }
                }
                catch (NullReferenceException)
                {
                }
            }
            else
            {
                uiDelegate.Invoke();
            }
        }
        #endregion

        /// <summary>
        /// Applies resources by each control's Name and recurses into every child control.
        /// </summary>
        private static void Refresh(Control control, ComponentResourceManager resources, CultureInfo culture)
        {
            resources.ApplyResources(control, control.Name, culture);
            foreach (Control child in control.Controls)
            {
                Refresh(child, resources, culture);
            }
        }

        #endregion

        #region Sub windows Display

        public virtual void RegisterPresenter(IPresenter myPresenter)
        {
            Presenter = (T)(object)myPresenter;
        }

        /// <summary>
        /// Sizes are in logical pixels. A value of zero or less falls back to 500 by 300, then
        /// every size is scaled by DpiScaleFactor.
        /// </summary>
        public void DisplayWarningMessage(string title, string msg, int defaultWidth, int defaultHeight)
        {
            MethodInvoker del = delegate
            {
                if (defaultWidth <= 0)
                {
                    defaultWidth = 500;
                }

                if (defaultHeight <= 0)
                {
                    defaultHeight = 300;
                }

                // At a factor of 1.5, the defaults give 750 by 450, a minimum of 450 by 450 and a
                // maximum of 2100 by 1800.
                int width = (int)(defaultWidth * DpiScaleFactor);
                int height = (int)(defaultHeight * DpiScaleFactor);
                int minDimension = (int)(300.0 * DpiScaleFactor);
                int maxWidth = (int)(1400.0 * DpiScaleFactor);
                int maxHeight = (int)(1200.0 * DpiScaleFactor);
                using (InputRichTextBox dialog = new InputRichTextBox(title, "OK", true, "OK"))
                {
                    dialog.InputText = msg;
                    dialog.Height = height;
                    dialog.Width = width;
                    dialog.MinimumSize = new Size(minDimension, minDimension);
                    dialog.MaximumSize = new Size(maxWidth, maxHeight);
                    dialog.StartPosition = FormStartPosition.CenterScreen;
                    dialog.ShowDialog(this);
                }
            };
            InvokeMethode(del);
        }

        /// <summary>
        /// Like DisplayWarningMessage, but with caller-set button text, no fallback for sizes of
        /// zero or less, a minimum of 200 and no maximum.
        /// </summary>
        public void DisplayReport(string title, string buttonText, string logs, int defaultWidth = 600, int defaultHeight = 400)
        {
            MethodInvoker del = delegate
            {
                int width = (int)(defaultWidth * DpiScaleFactor);
                int height = (int)(defaultHeight * DpiScaleFactor);
                int minDimension = (int)(200.0 * DpiScaleFactor);
                using (InputRichTextBox dialog = new InputRichTextBox(title, buttonText, true, "OK"))
                {
                    dialog.InputText = logs;
                    dialog.Height = height;
                    dialog.Width = width;
                    dialog.MinimumSize = new Size(minDimension, minDimension);
                    dialog.StartPosition = FormStartPosition.CenterScreen;
                    dialog.ShowDialog(this); // this =>Owner
                }
            };
            InvokeMethode(del);
        }

        private void RecreateViewForWindows(IView parent)
        {
            // A WinForms dialog needs an STA thread, so the apartment is set before Start.
            Thread viewThread = new Thread(new ParameterizedThreadStart(ShowViewInThread))
            {
                Name = "ViewWinMainNonModalThread",
                Priority = ThreadPriority.Normal
            };
            viewThread.SetApartmentState(ApartmentState.STA);
            viewThread.Start(parent);
        }

        private void RecreateViewForModal(IView parent)
        {
            Thread viewThread = new Thread(new ParameterizedThreadStart(ShowViewInThread))
            {
                Name = "ViewWinMainModalThread",
                Priority = ThreadPriority.Normal
            };
            viewThread.SetApartmentState(ApartmentState.STA);
            viewThread.Start(parent);
            // Blocks the caller until ShowViewInThread returns on the new thread.
            viewThread.Join();
        }

        private void ShowViewInThread(object parent)
        {
            try
            {
                // A missing presenter, or one that is already closing the view, stops the view
                // from being shown.
                if (_presenter == null || _presenter.IsClosingView)
                {
                    return;
                }

                if (parent is IViewWinform parentView)
                {
                    // When the parent is a view, ShowDialog is queued onto the parent's thread and
                    // this thread returns at once, so the Join in RecreateViewForModal does not
                    // wait for the dialog. The conditions are checked again because state can
                    // change before the queued delegate runs.
                    parentView.InvokeMethodeAsync(delegate
                    {
                        try
                        {
                            if (!IsDisposed && !Visible && _presenter != null && !_presenter.IsClosingView)
                            {
                                ShowDialog(parent as IWin32Window);
                            }
                        }
                        catch (ObjectDisposedException)
                        {
                        }
                        catch (InvalidOperationException)
                        {
                        }
                    });
                }
                else if (!IsDisposed && !Visible && _presenter != null && !_presenter.IsClosingView)
                {
                    // Without a parent view, the dialog runs on this new thread and blocks it
                    // until the dialog closes.
                    ShowDialog();
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
            }
        }
        #endregion

        #region Form methods

        /// <summary>
        /// Flash Form in Taskbar untill the window gets focus
        /// </summary>
        public void FlashForm()
        {
            // Goes through InvokeMethode, so FlashIt reads Handle on the form's thread.
            MethodInvoker del = delegate
            {
                FlashIt();
            };
            InvokeMethode(del);
        }

        /// <summary>
        /// Bring the form to top while not bringing main form to top.
        /// </summary>
        public void SetToTop()
        {
            // Only sets TopLevel. It does not change the z-order or activate the form.
            this.TopLevel = true;
        }

        #endregion

        #region Menu and Toolstrip validation

        /// <summary>
        /// Signature matches an event handler so it can be attached to menu and toolbar events. Any
        /// exception from Validate is discarded.
        /// </summary>
        public void MenuOrToolStripRunValidation(object sender, EventArgs e)
        {
            try
            {
                // Force validation on a control gotfocus and execute it's volidation event code
                Validate();
            }
            catch (Exception) { }
        }

        #endregion

        #region Protected Methods
        protected Image GetImage(string resourceName, Size size)
        {
            // Divides by 96, the 100% DPI, so 144 DPI gives a scale of 1.5.
            float scale = dpiReferenceControl.GetDeviceDpi() / 96f;
            return SvgFactory.GetImage(resourceName, size, GetType(), scale);
        }

        protected void ActivateMenuValidation()
        {
            try
            {
                if (!ActivateMainFormValidation)
                {
                    return;
                }

                // Uses the main presenter's view when it implements IViewWinMain, and this form
                // otherwise. Any exception is discarded.
                IViewWinMain viewWinMain = Presenter?.ViewManager?.MainPresenter?.ViewInterface as IViewWinMain ?? this;
                ControlHelper.ActivateMenuValidation(this, viewWinMain, true);
            }
            catch (Exception) { }
        }

        protected void DisactivateMenuValidation()
        {
            try
            {
                if (!ActivateMainFormValidation)
                {
                    return;
                }

                // Same target lookup as ActivateMenuValidation, passing false. CloseView calls
                // this before saving and closing.
                IViewWinMain viewWinMain = Presenter?.ViewManager?.MainPresenter?.ViewInterface as IViewWinMain ?? this;
                ControlHelper.ActivateMenuValidation(this, viewWinMain, false);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Display view with read only mode in a smarter way than individually set each control to read only.
        /// Default do nothing, override to use.
        /// </summary>
        /// <param name="value"></param>
        protected virtual void DisplayReadOnlyView(bool value)
        {

        }

        /// <summary>
        /// Returns the state actually applied. A null control returns the requested value
        /// untouched, and ReadOnlyView forces false. The overloads below repeat this for toolbar
        /// and menu item types.
        /// </summary>
        protected bool EnabledControl(Control c, bool value)
        {
            bool enabled = value;
            if (c == null) { return enabled; }
            if (ReadOnlyView)
            {
                c.Enabled = enabled = false;
            }
            else
            {
                c.Enabled = value;
            }

            return enabled;
        }

        protected bool EnabledControl(ToolStripButton c, bool value)
        {
            bool enabled = value;
            if (c == null) { return enabled; }
            if (ReadOnlyView)
            {
                c.Enabled = enabled = false;
            }
            else
            {
                c.Enabled = value;
            }

            return enabled;
        }

        protected bool EnabledControl(ToolStripMenuItem c, bool value)
        {
            bool enabled = value;
            if (c == null) { return enabled; }
            if (ReadOnlyView)
            {
                c.Enabled = enabled = false;
            }
            else
            {
                c.Enabled = value;
            }

            return enabled;
        }

        protected bool EnabledControl(ToolStripSplitButton c, bool value)
        {
            bool enabled = value;
            if (c == null) { return enabled; }
            if (ReadOnlyView)
            {
                c.Enabled = enabled = false;
            }
            else
            {
                c.Enabled = value;
            }

            return enabled;
        }

        protected bool EnabledControl(BarItem c, bool value)
        {
            bool enabled = value;
            if (c == null) { return enabled; }
            if (ReadOnlyView)
            {
                c.Enabled = enabled = false;
            }
            else
            {
                c.Enabled = value;
            }

            return enabled;
        }
        #endregion

        #region Protected Fucntions

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Runs on every close request, so Presenter must be set by then.
            Presenter.ViewMainCloseAsked();
            exited = true;
            // A close the user starts is cancelled and handed to the presenter. If the presenter
            // calls CloseView during ViewCloseAsked, isClosing becomes true and the cancel is
            // undone. Otherwise exited is reset so the view keeps working.
            if (!isClosing)
            {
                e.Cancel = true;
                Presenter.ViewCloseAsked();
                if (isClosing)
                {
                    e.Cancel = false;
                }
                else
                {
                    exited = false;
                }
            }
            // In a user close that the presenter accepts, the nested Close from CloseView reaches
            // here first and raises FormClosing. The outer call then skips it, so listeners get
            // the event once.
            if (!formClosingRaised)
            {
                formClosingRaised = !e.Cancel;
                base.OnFormClosing(e);
            }
        }


        /// <summary>
        /// Get a Persist string
        /// </summary>
        /// <returns></returns>
        protected string GetPersistStringFromContent()
        {
            // Returns the form's Name, the same value as ViewName.
            return base.Name;
        }

        /// <summary>
        /// Handler executed when window view is activated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void WinFormView_Enter(object sender, EventArgs e)
        {
            //Find Toolstrip on view and trigger ViewActivateDelegate
            foreach (ToolStrip item in FindToolStrips(Controls))
            {
                // Only strips with AllowMerge are reported on activation, while WinFormView_Leave
                // reports every strip.
                if (item.AllowMerge)
                {
                    ObjectEventArgs ev = new ObjectEventArgs(item);
                    Presenter.ViewFormActivated(ev);
                }
            }
        }

        /// <summary>
        /// Handler executed when window view looses focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void WinFormView_Leave(object sender, EventArgs e)
        {
            //Find Toolstrip on view and trigger ViewDeActivateDelegate
            foreach (ToolStrip item in FindToolStrips(Controls))
            {
                ObjectEventArgs ev = new ObjectEventArgs(item);
                Presenter.ViewFormDeActivate(ev);
            }
        }

        #region Context Menu

        protected virtual void OnContextMenuOpening(ContextMenuStrip menuStrip, ref CancelEventArgs e)
        {

        }

        protected virtual void OnViewCopy()
        {

        }

        protected virtual void OnViewPaste()
        {

        }

        #endregion

        #region FlashForm
        /// <summary>
        /// Rise Form to front, kee tht focus in forground
        /// </summary>
        /// <returns></returns>
        protected bool FlashIt()
        {
            return Atom.Mvp.Form.Lib.User32.Flash(Handle, true);
        }

        #endregion

        /// <summary>
        /// Ask presenter to refresh it's last request
        /// </summary>
        protected void AskToRefreshAllView()
        {
            // Presenter must be set. It is called without a null check.
            Presenter.ViewAskResfresh();
        }

        protected void SetMainIcon(SvgImage image, Size size)
        {
            mainIcon.ImageOptions.SvgImage = image;
            if (image != null)
            {
                // With an SVG icon, the form's own icon is hidden and every title item is resized
                // to the icon height plus 8, so a 24-pixel icon gives a 32-pixel bar.
                base.IconOptions.ShowIcon = false;
                mainIcon.Caption = string.Empty;
                mainIcon.ImageOptions.SvgImageSize = size;
                mainIcon.Visibility = BarItemVisibility.Always;
                SetTitleBarHeight(size.Height + 8);
            }
            else
            {
                base.IconOptions.ShowIcon = true;
                mainIcon.Visibility = BarItemVisibility.Never;
            }
        }

        protected void SetServerStatusIcon(SvgImage image, Size size, string caption)
        {
            // The caption is always cleared. The caption argument becomes the hint shown on hover.
            barStaticItemServerStatusIcon.Caption = string.Empty;
            barStaticItemServerStatusIcon.ImageOptions.SvgImage = image;
            if (image != null)
            {
                barStaticItemServerStatusIcon.Hint = caption;
                barStaticItemServerStatusIcon.ImageOptions.SvgImageSize = size;
                barStaticItemServerStatusIcon.Visibility = BarItemVisibility.Always;
            }
            else
            {
                barStaticItemServerStatusIcon.Visibility = BarItemVisibility.Never;
            }
        }

        protected void SetTitleBarHeight(int height)
        {
            // Changes only the height of each title bar item and keeps its width.
            foreach (BarItemLink itemLink in toolbarFormControl.TitleItemLinks)
            {
                itemLink.Item.Size = new Size(itemLink.Item.Size.Width, height);
            }
        }

        protected void SetTitleColors(Color foreColor, Color backColor)
        {
            // A colour with zero alpha, such as Color.Empty, leaves that appearance colour as it
            // is.
            if (foreColor.A > 0)
            {
                toolbarTitleStaticItem.ItemAppearance.Normal.ForeColor = foreColor;
            }
            if (backColor.A > 0)
            {
                toolbarTitleStaticItem.ItemAppearance.Normal.BackColor = backColor;
            }
            
        }

        protected void ViewWin_Load(object sender, EventArgs e)
        {
            // Do viewLoadedDelegate only once
            Presenter?.CheckAndExecuteOnViewReady();
            viewLoaded = true;
        }

        #endregion

        #region Private handlers

        private void ViewWinMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Attached to FormClosing in InitializeComponent, so closing reports every strip as
            // deactivated to the presenter.
            WinFormView_Leave(this, EventArgs.Empty);
        }

        /// <summary>
        /// Recurses only into Panel containers, so tool strips inside other container types are not
        /// found.
        /// </summary>
        private IEnumerable<ToolStrip> FindToolStrips(Control.ControlCollection controls)
        {
            List<ToolStrip> toolStrips = new List<ToolStrip>();
            foreach (Control control in controls)
            {
                if (control is ToolStrip toolStrip)
                {
                    toolStrips.Add(toolStrip);
                }
                else if (control is Panel panel)
                {
                    toolStrips.AddRange(FindToolStrips(panel.Controls));
                }
            }
            return toolStrips;
        }

        private void editContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            OnContextMenuOpening(editContextMenuStrip, ref e);
        }

        private void renameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Both the menu flag and the rename flag must be on. The rename form opens at the
            // form's client origin on screen, with the same width.
            if (!ActivateRenameCopyPasteMenuOnTabPage || !AllowTitleRename)
            {
                return;
            }

            RenameForm renameForm = new RenameForm { TitleText = Text };
            renameForm.TitleTextChanged += new EventHandler<EventArgsOneParameter<string>>(RenameForm_TitleTextChanged);
            renameForm.Width = Width;
            Point screenOrigin = PointToScreen(Point.Empty);
            renameForm.Location = new Point(screenOrigin.X, screenOrigin.Y);
            renameForm.Show();
        }

        private void CopyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ActivateRenameCopyPasteMenuOnTabPage && AllowViewCopy)
            {
                OnViewCopy();
            }
        }

        private void PasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ActivateRenameCopyPasteMenuOnTabPage && AllowViewPaste)
            {
                OnViewPaste();
            }
        }

        private void RenameForm_TitleTextChanged(object sender, EventArgsOneParameter<string> e)
        {
            // TabText writes to Text as well, so the title bar item is updated twice with the same
            // value.
            Text = e.Arg;
            TabText = e.Arg;
        }

        private void SetMainTitleBarWithFormTextAndShowText()
        {
            toolbarTitleStaticItem.Caption = Text;
            // The toolbar title item is visible only while ShowText is false, so the text is shown
            // in one place.
            toolbarTitleStaticItem.Visibility = ShowText ? BarItemVisibility.Never : BarItemVisibility.Always;
        }

        #endregion

        #region Designer

        /// <summary>
        /// The context menu belongs to components, so the IsDisposed check keeps it from being
        /// disposed twice. It is also detached from the form before base.Dispose runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            renameToolStripMenuItem.Click -= new EventHandler(renameToolStripMenuItem_Click);
            copyToolStripMenuItem.Click -= new EventHandler(CopyToolStripMenuItem_Click);
            pasteToolStripMenuItem.Click -= new EventHandler(PasteToolStripMenuItem_Click);

            if (editContextMenuStrip != null && !editContextMenuStrip.IsDisposed)
            {
                editContextMenuStrip.Dispose();
                editContextMenuStrip = null;
                this.ContextMenuStrip = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The Fill layout control is added first, so the edge panels, dock
        /// controls and the toolbar control added after it are docked first, and the layout area
        /// takes the space left over.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelTop = new System.Windows.Forms.Panel();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.panelRight = new System.Windows.Forms.Panel();
            this.panelLeft = new System.Windows.Forms.Panel();
            this.AtomMultiLayout = new Atom.Mvp.Form.Controls.MultiLayout.AtomMultiLayout();
            this.editContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolbarFormControl = new DevExpress.XtraBars.ToolbarForm.ToolbarFormControl();
            this.toolbarFormManager = new DevExpress.XtraBars.ToolbarForm.ToolbarFormManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.toolbarTitleStaticItem = new DevExpress.XtraBars.BarStaticItem();
            this.mainIcon = new DevExpress.XtraBars.BarStaticItem();
            this.barStaticItemServerStatusIcon = new DevExpress.XtraBars.BarStaticItem();
            this.editContextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.toolbarFormControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toolbarFormManager)).BeginInit();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.AutoSize = true;
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 31);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(665, 0);
            this.panelTop.TabIndex = 7;
            // 
            // panelBottom
            // 
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 362);
            this.panelBottom.Margin = new System.Windows.Forms.Padding(0);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(665, 0);
            this.panelBottom.TabIndex = 8;
            // 
            // panelRight
            // 
            this.panelRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelRight.Location = new System.Drawing.Point(665, 31);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new System.Drawing.Size(0, 331);
            this.panelRight.TabIndex = 9;
            // 
            // panelLeft
            // 
            this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLeft.Location = new System.Drawing.Point(0, 31);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new System.Drawing.Size(0, 331);
            this.panelLeft.TabIndex = 10;
            // 
            // AtomMultiLayout
            // 
            this.AtomMultiLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AtomMultiLayout.IsReadOnly = false;
            this.AtomMultiLayout.IsWarningVisible = false;
            this.AtomMultiLayout.Location = new System.Drawing.Point(0, 31);
            this.AtomMultiLayout.Name = "AtomMultiLayout";
            this.AtomMultiLayout.Size = new System.Drawing.Size(665, 331);
            this.AtomMultiLayout.TabIndex = 15;
            this.AtomMultiLayout.Theme = ThemeStyle.Default;
            this.AtomMultiLayout.WarningToolTipText = "Warning";
            // 
            // editContextMenuStrip
            // 
            this.editContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.renameToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem});
            this.editContextMenuStrip.Name = "editContextMenuStrip";
            this.editContextMenuStrip.Size = new System.Drawing.Size(118, 70);
            this.editContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.editContextMenuStrip_Opening);
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            this.renameToolStripMenuItem.Size = new System.Drawing.Size(117, 22);
            this.renameToolStripMenuItem.Tag = "Rename";
            this.renameToolStripMenuItem.Text = "Rename";
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(117, 22);
            this.copyToolStripMenuItem.Tag = "Copy";
            this.copyToolStripMenuItem.Text = "Copy";
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.Size = new System.Drawing.Size(117, 22);
            this.pasteToolStripMenuItem.Tag = "Paste";
            this.pasteToolStripMenuItem.Text = "Paste";
            // 
            // toolbarFormControl
            // 
            this.toolbarFormControl.Location = new System.Drawing.Point(0, 0);
            this.toolbarFormControl.Manager = this.toolbarFormManager;
            this.toolbarFormControl.Name = "toolbarFormControl";
            this.toolbarFormControl.Size = new System.Drawing.Size(665, 31);
            this.toolbarFormControl.TabIndex = 21;
            this.toolbarFormControl.TabStop = false;
            this.toolbarFormControl.TitleItemLinks.Add(this.barStaticItemServerStatusIcon);
            this.toolbarFormControl.TitleItemLinks.Add(this.toolbarTitleStaticItem);
            this.toolbarFormControl.TitleItemLinks.Add(this.mainIcon);
            this.toolbarFormControl.ToolbarForm = this;
            // 
            // toolbarFormManager
            // 
            this.toolbarFormManager.DockControls.Add(this.barDockControlTop);
            this.toolbarFormManager.DockControls.Add(this.barDockControlBottom);
            this.toolbarFormManager.DockControls.Add(this.barDockControlLeft);
            this.toolbarFormManager.DockControls.Add(this.barDockControlRight);
            this.toolbarFormManager.Form = this;
            this.toolbarFormManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barStaticItemServerStatusIcon,
            this.toolbarTitleStaticItem,
            this.mainIcon});
            this.toolbarFormManager.MaxItemId = 5;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 31);
            this.barDockControlTop.Manager = this.toolbarFormManager;
            this.barDockControlTop.Size = new System.Drawing.Size(665, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 362);
            this.barDockControlBottom.Manager = this.toolbarFormManager;
            this.barDockControlBottom.Size = new System.Drawing.Size(665, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 31);
            this.barDockControlLeft.Manager = this.toolbarFormManager;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 331);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(665, 31);
            this.barDockControlRight.Manager = this.toolbarFormManager;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 331);
            // 
            // toolbarTitleStaticItem
            // 
            this.toolbarTitleStaticItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.toolbarTitleStaticItem.Caption = "Title";
            this.toolbarTitleStaticItem.Id = 2;
            this.toolbarTitleStaticItem.Name = "toolbarTitleStaticItem";
            this.toolbarTitleStaticItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // mainIcon
            // 
            this.mainIcon.Caption = "Icon";
            this.mainIcon.Id = 3;
            this.mainIcon.Name = "mainIcon";
            this.mainIcon.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.mainIcon.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // barStaticItemServerStatusIcon
            // 
            this.barStaticItemServerStatusIcon.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barStaticItemServerStatusIcon.Caption = "Server status";
            this.barStaticItemServerStatusIcon.Id = 1;
            this.barStaticItemServerStatusIcon.Name = "barStaticItemServerStatusIcon";
            this.barStaticItemServerStatusIcon.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barStaticItemServerStatusIcon.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // ViewWinMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(665, 362);
            this.Controls.Add(this.AtomMultiLayout);
            this.Controls.Add(this.panelLeft);
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Controls.Add(this.toolbarFormControl);
            this.Deactivate += new System.EventHandler(this.WinFormView_Leave);
            this.Activated += new System.EventHandler(this.WinFormView_Enter);
            this.Enter += new System.EventHandler(this.WinFormView_Enter);
            this.Leave += new System.EventHandler(this.WinFormView_Leave);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ViewWinMain_FormClosing);
            this.Load += new System.EventHandler(this.ViewWin_Load);
            this.IsMdiContainer = true;
            this.Name = "ViewWinMain";
            this.Text = "ViewWinMain";
            this.ToolbarFormControl = this.toolbarFormControl;
            this.editContextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.toolbarFormControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toolbarFormManager)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
