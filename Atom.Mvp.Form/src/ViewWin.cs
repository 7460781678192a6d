/*
 * Abstract WinForms base for MVP views, bound to a presenter of type T, that can show as a docked
 * tab, a floating tool window, a modal dialog, or a window running on a thread of its own. Calls
 * that touch the UI go through InvokeMethode, which moves them onto the form's thread and drops
 * them once closing has begun. Closing runs through two paths that share _closeOk and _closing:
 * CloseView marks the close as accepted, while a close started by the user makes OnFormClosing
 * cancel it and ask the presenter. The message and confirmation helpers show their dialogs on the
 * UI thread and use the presenter to look up and store "do not show again" keys. A presenter has
 * to be registered before a close or a keyed message, because OnFormClosing and those helpers call
 * it without a null check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Atom.Core;
using Atom.Core.EventArguments;
using Atom.Core.Persistence;
using Atom.Mvp.Form.Controls;
using Atom.Mvp.Form.Controls.MultiLayout;
using Atom.Mvp.Form.Dialogs;
using Atom.Mvp.Form.Lib.Mainform;
using Atom.Mvp.Form.Themes;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using NLog;
using WeifenLuo.WinFormsUI.Docking;
using MethodInvoker = System.Windows.Forms.MethodInvoker;

namespace Atom.Mvp.Form
{
    /// <summary>
    /// Subclasses provide the real content and override the virtual hooks: authorization,
    /// permissions, saved options, read-only display, themes, copy, paste and the tab context menu.
    /// The DockContentHandler it owns lets the form act as dock content.
    /// </summary>
    public abstract class ViewWin<T> : XtraForm, IViewWinform, IView, IDialogService, IDockContent, IContextMenuStripHost, ITheme where T : IPresenter
    {
        /// <summary>
        /// Read through GetLogger, which returns a null logger when this field is null.
        /// </summary>
        private readonly Logger _logger;
        /// <summary>
        /// A bare control that is never shown; GetImage reads its device DPI.
        /// </summary>
        private readonly Control _control = new Control();
        /// <summary>
        /// Built once in the constructor from a table string plus a new Guid, so each instance gets
        /// a distinct value.
        /// </summary>
        private readonly string _viewGuiScopeId;
        /// <summary>
        /// True once a close is accepted. OnFormClosing then lets the close go ahead without asking
        /// the presenter. OnFormClosing reads it again after ViewCloseAsked, because CloseView can
        /// run during that call.
        /// </summary>
        private bool _closeOk;
        /// <summary>
        /// Volatile because worker threads read it in InvokeMethode while the UI thread sets it.
        /// Once it is true, UI delegates are dropped. It goes back to false only when a user close
        /// is refused.
        /// </summary>
        private volatile bool _closing;
        /// <summary>
        /// Set once FormClosing is raised for a close that goes ahead, so the close made by
        /// CloseView inside a user's close raises it once.
        /// </summary>
        private bool _formClosingRaised;
        /// <summary>
        /// Set through the Presenter property, so that menu validation is turned on at the same
        /// moment.
        /// </summary>
        private T _presenter;
        /// <summary>
        /// Holds the rename, copy and paste items. It is handed to the dock tab header only while
        /// ActivateRenameCopyPasteMenuOnTabPage is true.
        /// </summary>
        private ContextMenuStrip _cmStrip;
        private ToolStripMenuItem _cmnuItemRenameTabTitle;
        private ToolStripMenuItem _cmnuItemCopy;
        private ToolStripMenuItem _cmnuItemPaste;

        /// <summary>
        /// The designer container. The context menu strip is created inside it, so disposing the
        /// container also disposes the strip.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private bool _allowtitlerename;
        private bool _allowviewcopy;
        private bool _allowviewpaste;
        private bool _readOnly;
        private ThemeStyle _theme;
        private bool _activateOnTabRenameCopyPaste;
        /// <summary>
        /// False until the Load handler has finished once; IsViewLoaded exposes it.
        /// </summary>
        private bool _firstLoad;

        /// <summary>
        /// Backs WaitCloseTime, the number of milliseconds CloseView waits for the closing thread
        /// when it is called from another thread.
        /// </summary>
        private int _counterWaitCloseTime;
        /// <summary>
        /// Stays at the enum's default value until Show or ShowDockContent records the mode.
        /// </summary>
        private ViewMode _openViewMode;
        /// <summary>
        /// Read by ActivateMenuValidation and DisactivateMenuValidation, which do nothing while it
        /// is false.
        /// </summary>
        private bool _activateMainFormValidation;


        /// <summary>
        /// A new instance of WinFormView
        /// </summary>
        public ViewWin()
        {
            // The Guid suffix keeps two views of the same type from sharing a scope id.
            _viewGuiScopeId = StringTable.Get(484210052) + Guid.NewGuid();
            _logger = LogManager.GetCurrentClassLogger();
            // The dock handler is created before the designer code runs, so that it exists when
            // the constructor sets its persist-string callback a few lines below.
            InitializeDockHandler();
            InitializeComponent();

            // 5 * 1000 = 5000 ms is the default upper bound on CloseView's wait for the closing
            // thread.
            WaitCloseTime = 5 * 1000;
            ((DockHandler)).GetPersistStringCallback = GetPersistStringFromContent;
            // All three tab menu items start hidden. Setting AllowTitleRename, AllowViewCopy or
            // AllowViewPaste makes the matching one visible.
            _cmnuItemRenameTabTitle.Visible = false;
            _cmnuItemCopy.Visible = false;
            _cmnuItemPaste.Visible = false;
            // These three handlers are detached again in Dispose.
            _cmnuItemRenameTabTitle.Click += On_RenameTabTitle_Click;
            _cmnuItemCopy.Click += On_Copy_Click;
            _cmnuItemPaste.Click += On_Paste_Click;
        }

        /// <summary>
        /// Name of the View
        /// </summary>
        public string ViewName
        {
            get
            {
                return base.Name;
            }
            // The setter also tells the presenter to load the options for the new name, so it
            // needs a registered presenter.
            set
            {
                base.Name = value;
                this.Presenter.ViewLoadOption();
            }
        }

        /// <summary>
        /// Get Gui Scoped id
        /// </summary>
        public string GuiScopeId
        {
            get
            {
                return _viewGuiScopeId;
            }
        }

        /// <summary>
        /// Get current toolstrip rendered theme style
        /// </summary>
        public ThemeStyle Theme
        {
            get
            {
                return _theme;
            }
        }

        /// <summary>
        /// ms duration of countdown
        /// </summary>
        public int WaitCloseTime
        {
            get
            {
                return _counterWaitCloseTime;
            }
            set
            {
                _counterWaitCloseTime = value;
            }
        }

        /// <summary>
        /// If the current view is a document (dockstate) you can activate rename, copy, paste context menu on the tabpage header
        /// </summary>
        public bool ActivateRenameCopyPasteMenuOnTabPage
        {
            get
            {
                return _activateOnTabRenameCopyPaste;
            }
            // Only a change of value does anything: true hands _cmStrip to the dock tab header,
            // and false removes the header menu. The click handlers check this flag again, so a
            // hidden header menu cannot trigger copy, paste or rename.
            set
            {
                if (_activateOnTabRenameCopyPaste != value)
                {
                    _activateOnTabRenameCopyPaste = value;
                    if (value)
                    {
                        ((DockHandler)).TabPageContextMenuStrip = _cmStrip;
                    }
                    else
                    {
                        ((DockHandler)).TabPageContextMenuStrip = null;
                    }
                }
            }
        }

        /// <summary>
        /// Get the Mode used to opened the view
        /// </summary>
        public ViewMode OpenViewMode
        {
            get
            {
                return _openViewMode;
            }
        }

        /// <summary>
        /// Defini le Mode d'ouverture de la vue.
        /// </summary>
        private void SetOpenViewMode(ViewMode viewMode)
        {
            _openViewMode = viewMode;
        }

        /// <summary>
        /// Setting the presenter calls ActivateMenuValidation. That call only acts if
        /// ActivateMainFormValidation is already true, so the flag has to be set before the
        /// presenter is assigned.
        /// </summary>
        public T Presenter
        {
            get
            {
                return _presenter;
            }
            set
            {
                _presenter = value;
                ActivateMenuValidation();
            }
        }

        /// <summary>
        /// Activate menu validation when using validation on forms using the MenuValidation method
        /// </summary>
        public bool ActivateMainFormValidation
        {
            get
            {
                return _activateMainFormValidation;
            }
            set
            {
                _activateMainFormValidation = value;
            }
        }

        /// <summary>
        /// Keeps the flag and the rename item's visibility in step. On_RenameTabTitle_Click also
        /// requires the flag.
        /// </summary>
        public bool AllowTitleRename
        {
            get { return _allowtitlerename; }
            set
            {
                _allowtitlerename = value;
                _cmnuItemRenameTabTitle.Visible = value;
            }
        }

        /// <summary>
        /// Keeps the flag and the copy item's visibility in step. On_Copy_Click checks it before
        /// calling OnViewCopy.
        /// </summary>
        public bool AllowViewCopy
        {
            get { return _allowviewcopy; }
            set
            {
                _allowviewcopy = value;
                _cmnuItemCopy.Visible = value;
            }
        }

        /// <summary>
        /// Keeps the flag and the paste item's visibility in step. On_Paste_Click checks it before
        /// calling OnViewPaste.
        /// </summary>
        public bool AllowViewPaste
        {
            get { return _allowviewpaste; }
            set
            {
                _allowviewpaste = value;
                _cmnuItemPaste.Visible = value;
            }
        }

        public ContextMenuStrip EditContextMenuStrip
        {
            get { return _cmStrip; }
        }

        /// <summary>
        /// Stores the flag that the EnabledControl overloads read, then calls the
        /// DisplayReadOnlyView hook so a subclass can update its controls.
        /// </summary>
        public bool ReadOnlyView
        {
            get
            {
                return _readOnly;
            }
            set
            {
                _readOnly = value;
                DisplayReadOnlyView(value);

            }
        }

        public string TabText
        {
            get { return ((DockHandler)).TabText; }
            set { ((DockHandler)).TabText = value; }
        }

        public bool ShowDocumentIcon
        {
            get { return ((DockHandler)).ShowDocumentIcon; }
            set { ((DockHandler)).ShowDocumentIcon = value; }
        }

        /// <summary>
        /// True only after the first Load event has finished, including when no presenter is set.
        /// </summary>
        public bool IsViewLoaded
        {
            get { return _firstLoad; }
        }

        public float DpiScaleFactor
        {
            get
            {
                return ControlHelper.GetDpiCorrection(this);
            }
        }

        /// <summary>
        /// Gives callers a logger that is never null.
        /// </summary>
        private Logger GetLogger()
        {
            if (_logger == null)
            {
                return LogManager.CreateNullLogger();
            }
            return _logger;
        }

        /// <summary>
        /// The mode is recorded before the delegate runs, so OpenViewMode is set even if
        /// InvokeMethode drops the delegate because the view is closing. The delegate runs
        /// synchronously, so Modal and WindowModal block the caller until the window is closed,
        /// while Window returns as soon as its thread starts.
        /// </summary>
        public void Show(ViewMode mode, IView parent = null)
        {
            SetOpenViewMode(mode);
            InvokeMethode(delegate
            {
                switch (mode)
                {
                    // Dockable and any unknown mode show through the dock handler.
                    case ViewMode.Dockable:
                        ((DockHandler)).Show();
                        break;
                    case ViewMode.Modal:
                        this.TopLevel = true;
                        ShowDialog((parent as IWin32Window));
                        // A modal form is not disposed by its close: it is disposed once closed,
                        // so no finalizer disposes it (and takes it from its owner) after the
                        // display has gone.
                        Dispose();
                        break;
                    case ViewMode.Window:
                        this.TopLevel = true;
                        EntryWhithParentDialog(parent);
                        break;
                    case ViewMode.WindowModal:
                        this.TopLevel = true;
                        EntryWhithParentDialogModal(parent);
                        break;
                    // A tool window is topmost, may only float, and gets a sizable tool-window
                    // border before the dock handler shows it.
                    case ViewMode.FormToolWindow:
                        this.TopMost = true;
                        DockHandler.DockAreas = DockAreas.Float;
                        FormBorderStyle = FormBorderStyle.SizableToolWindow;
                        ((DockHandler)).Show();
                        break;
                    default:
                        ((DockHandler)).Show();
                        break;
                }
            });
        }

        /// <summary>
        /// When given an AtomMultiLayout that has a TabLayout, the view is shown inside that
        /// layout. For any other object, or a layout with a null TabLayout, the handler shows it
        /// with its own panel. Afterwards the pane is shown and activated and the content is
        /// activated, so the view ends up as the front tab.
        /// </summary>
        public void ShowDockContent(object dockPanel)
        {
            SetOpenViewMode(ViewMode.Dockable);
            var atomMultiLayout = dockPanel as AtomMultiLayout;
            if (!(dockPanel is AtomMultiLayout))
                ((DockHandler)).Show();
            var dockPanel1 = atomMultiLayout?.TabLayout;
            if (dockPanel1 != null)
                ((DockHandler)).Show(dockPanel1);
            else
                ((DockHandler)).Show();
            ((DockHandler)).Pane.Show();
            ((DockHandler)).Pane.Activate();
            ((DockHandler)).Activate();
        }

        /// <summary>
        /// Only views opened as Dockable react, and None is ignored. ViewDockState is cast through
        /// int to DockState, so the numeric values of the two enums have to line up.
        /// </summary>
        public void DockViewAtPosition(ViewDockState viewDockState)
        {
            if (((OpenViewMode) == (ViewMode.Dockable) && viewDockState != ViewDockState.None))
            {
                ((DockHandler)).DockState = (DockState)(int)viewDockState;
            }
        }

        /// <summary>
        /// Both flags are set before anything else. That way the nested close skips the presenter
        /// question in OnFormClosing and InvokeMethode stops running new delegates. The close
        /// delegate itself is called directly rather than through InvokeMethode, so it still runs
        /// after _closing is set.
        /// </summary>
        public void CloseView()
        {
            _closeOk = true;
            _closing = true;
            Thread countThread = null;
            MethodInvoker delegateClose = delegate
            {
                // Menu validation is turned off before the form goes, the reverse of what the
                // Presenter setter turned on.
                DisactivateMenuValidation();
                countThread = Thread.CurrentThread;
                // Views that are not Dockable save the result of SaveOptions into global
                // persistence, keyed by open mode and view name. Dockable views skip this step.
                if ((OpenViewMode) != (ViewMode.Dockable) && this.Presenter != null)
                {
                    this.Presenter.ViewManager?.LayoutManager?.SaveGlobalPersistenceDataOptions(OpenViewMode, ViewName, SaveOptions());
                }
                // Owned modal dialogs close the form and give focus back to the owner. A window
                // shown on a thread of its own that has no handle yet is closed once it shows.
                // Anything else is closed through the dock handler.
                if ((Modal) && Owner != null)
                {
                    System.Windows.Forms.Form parent = Owner;
                    Close();
                    if (parent == null)
                        return;
                    parent.Select();
                }
                else if (IsHandleCreated || OpenViewMode != ViewMode.Window)
                {
                    ((DockHandler)).Close();
                }
                else
                {
                    // The handle is not created yet, so the close is deferred until the Shown
                    // event.
                    Shown += (sender, e) => Close();
                }
            };
            // From another thread the delegate runs on the form's thread, and countThread captures
            // that thread. The caller then waits up to WaitCloseTime ms for it to end. A Window
            // view's own thread ends once Application.Run returns. A thread that keeps running,
            // such as the main UI thread, makes the caller wait the full timeout.
            if (InvokeRequired)
            {
                Invoke(delegateClose);
                if (countThread != null) countThread.Join(WaitCloseTime);
            }
            else
            {
                delegateClose();
            }

        }

        /// <summary>
        /// Hook with no default behaviour; subclasses enable or hide controls for the given user
        /// level.
        /// </summary>
        public virtual void SetViewAuthorization(MvpUserLevel userLevel)
        {
        }

        /// <summary>
        /// Applies resources by control Name, depth first, to the control and all its descendants.
        /// A control whose Name has no resource entries is left as it is.
        /// </summary>
        private static void SetViewTranslation(Control ctrl, ComponentResourceManager resources, CultureInfo culture)
        {
            resources.ApplyResources(ctrl, ctrl.Name, culture);
            foreach (Control control in ctrl.Controls)
                SetViewTranslation(control, resources, culture);
        }

        /// <summary>
        /// Takes the culture from the calling thread's UI culture and the resources from the
        /// runtime type, so a subclass's own resource file is used.
        /// </summary>
        public void RefreshLocalization()
        {
            CultureInfo cultureInfo = Thread.CurrentThread.CurrentUICulture;
            ComponentResourceManager resources = new ComponentResourceManager(GetType());
            SetViewTranslation(this, resources, cultureInfo);
        }

        /// <summary>
        /// Hook with no default behaviour; the keys and meaning of the permission map are left to
        /// the subclass.
        /// </summary>
        public virtual void SetPermissions(Dictionary<int, bool> permissions)
        {
        }

        /// <summary>
        /// CloseView passes this result to the layout manager for views that are not docked. The
        /// default null means there is nothing to save.
        /// </summary>
        public virtual AtomPersistenceData SaveOptions()
        {
            return null;
        }

        /// <summary>
        /// Hook with no default behaviour, the counterpart of SaveOptions.
        /// </summary>
        public virtual void LoadOptions(AtomPersistenceData data)
        {
        }

        /// <summary>
        /// Display a simple alert message
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="msgType"></param>
        /// <param name="key"></param>
        /// <param name="owner"></param>
        public void DisplayMessage(string title, string message, ViewMessageType msgType, string key = null, IView owner = null)
        {
            MethodInvoker delegateAlert;
            MessageBoxIcon msgIcon;
            switch (msgType)
            {
                case ViewMessageType.Error:
                    msgIcon = MessageBoxIcon.Error;
                    break;
                case ViewMessageType.Warning:
                    msgIcon = MessageBoxIcon.Warning;
                    break;
                default:
                    msgIcon = MessageBoxIcon.Information;
                    break;
            }
            delegateAlert = delegate
            {
                if (key == null)
                {
                    if (owner is System.Windows.Forms.Form)
                    {
                        MessageHelper.ShowMessageBox((System.Windows.Forms.Form)owner, message, title, MessageBoxButtons.OK,
                                              msgIcon);
                    }
                    else
                    {
                        MessageHelper.ShowMessageBox(message, title, MessageBoxButtons.OK,
                                              msgIcon);
                    }
                }
                else
                {
                    if (this.Presenter.IsHiddenConfirmationMessage(key))
                        return;

                    // The box is owned by this view unless owner is a Form.
                    var parent = (IWin32Window)this;
                    if (owner is System.Windows.Forms.Form form)
                    {
                        parent = form;
                    }
                    ConfirmBox box = new ConfirmBox(title, message, msgIcon, true, StringTable.Get(484212108));
                    box.ShowDialog(parent);
                    if (box.IsDoNotShowAgainChecked)
                    {
                        this.Presenter.SaveHiddenConfirmationMessage(key);
                    }
                }
            };
            InvokeMethode(delegateAlert);
        }

        /// <summary>
        /// Display a confirmation dialog message with custom code validation
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="expectedValidationCode"></param>
        /// <param name="callbackResponse"></param>
        /// <param name="isOkDefaultButton"></param>
        /// <param name="btOkName"></param>
        /// <param name="btCancelName"></param>
        public void ShowConfirmationMessageWithCode(string title, string message, string expectedValidationCode, Action<bool> callbackResponse, bool isOkDefaultButton, ConfirmationMessageIcon icon, string btOkName = "Ok", string btCancelName = "Cancel")
        {
            bool response = false;
            MethodInvoker delegateConf = delegate
            {
                var box = new ConfirmBoxWithValidationCode(title, message, expectedValidationCode, isOkDefaultButton, icon, btOkName, btCancelName);
                response = box.ShowDialog(this) == DialogResult.OK;
            };
            try
            {
                Invoke(delegateConf);
                callbackResponse?.Invoke(response);
            }
            catch (ObjectDisposedException)
            {
                // ignored
            }
        }

        /// <summary>
        /// When the presenter reports the key as hidden, the box is skipped and the callback gets
        /// true. Otherwise the callback gets true only for Yes. The icon is cast straight to
        /// MessageBoxIcon. An ObjectDisposedException skips the callback.
        /// </summary>
        public void ShowConfirmationMessage(string message, Action<bool> callbackResponse, int icon = 32, string title = "Confirmation", string key = null)
        {
            bool response = false;
            MethodInvoker delegateConf = delegate
            {
                ConfirmBox box = new ConfirmBox(title, message, (MessageBoxIcon)icon, key != null);
                response = box.ShowDialog(this) == DialogResult.Yes;
                if (key != null && box.IsDoNotShowAgainChecked)
                {
                    this.Presenter.SaveHiddenConfirmationMessage(key);
                }
            };
            try
            {
                // The hidden-key check runs on the caller's thread, before any marshalling.
                if (key != null && this.Presenter.IsHiddenConfirmationMessage(key))
                {
                    response = true;
                }
                else
                {
                    if (InvokeRequired)
                    {
                        Invoke(delegateConf);
                    }
                    else
                    {
                        delegateConf.Invoke();
                    }
                }

                callbackResponse?.Invoke(response);
            }
            catch (ObjectDisposedException)
            {
                // ignored
            }
        }

        /// <summary>
        /// Display a message with two buttons with custom labels
        /// </summary>
        /// <param name="message"></param>
        /// <param name="btYesText"></param>
        /// <param name="btNoText"></param>
        /// <param name="callbackResponse"></param>
        /// <param name="icon"></param>
        /// <param name="title"></param>
        public void ShowConfirmationMessage(string message, string btYesText, string btNoText, Action<bool> callbackResponse, int icon = 32, string title = "Confirmation", string key = null, bool focusNoButton = false)
        {
            bool response = false;
            MethodInvoker delegateConf = delegate
            {
                ConfirmBox box = new ConfirmBox(title, message, (MessageBoxIcon)icon, key != null);
                box.BtYesText = btYesText;
                box.BtNoText = btNoText;
                if (focusNoButton)
                {
                    box.FocusNoButton();
                }
                response = box.ShowDialog(this) == DialogResult.Yes;
                if (key != null && box.IsDoNotShowAgainChecked)
                {
                    this.Presenter.SaveHiddenConfirmationMessage(key);
                }
            };
            try
            {
                if (key != null && this.Presenter.IsHiddenConfirmationMessage(key))
                {
                    response = true;
                }
                else
                {
                    if (InvokeRequired)
                    {
                        Invoke(delegateConf);
                    }
                    else
                    {
                        delegateConf.Invoke();
                    }
                }
                callbackResponse?.Invoke(response);
            }
            catch (ObjectDisposedException)
            {
                // ignored
            }
        }

        /// <summary>
        /// Display a confirmation message with 3 buttons
        /// </summary>
        /// <param name="message"></param>
        /// <param name="buttonNames">3 button names</param>
        /// <param name="callbackResponse"></param>
        /// <param name="icon"></param>
        /// <param name="title"></param>
        public void ShowConfirmationMessage3Buttons(string message, string[] buttonNames, Action<ConfirmationDialogResult> callbackResponse, int icon = 32, string title = "Confirmation", string key = null)
        {
            var response = ConfirmationDialogResult.Cancel;
            MethodInvoker delegateConf = delegate
            {
                // This check runs inside the delegate, so the ArgumentException reaches the caller
                // through Invoke or directly. Only ObjectDisposedException is caught below.
                if (buttonNames == null || buttonNames.Length != 3)
                {
                    throw new ArgumentException(StringTable.Get(484195448));
                }
                var box = new ConfirmBox(title, message, buttonNames, (MessageBoxIcon)icon, key != null);
                var dialogResult = box.ShowDialog(this);
                switch (dialogResult)
                {
                    case DialogResult.Retry:
                        response = ConfirmationDialogResult.Button3;
                        break;
                    case DialogResult.Yes:
                        response = ConfirmationDialogResult.Ok;
                        break;
                    case DialogResult.No:
                        response = ConfirmationDialogResult.Cancel;
                        break;
                    default:
                        break;
                }
                if (key != null && box.IsDoNotShowAgainChecked)
                {
                    this.Presenter.SaveHiddenConfirmationMessage(key);
                }
            };
            try
            {
                if (key != null && this.Presenter.IsHiddenConfirmationMessage(key))
                {
                    response = ConfirmationDialogResult.Ok;
                }
                else
                {
                    if (InvokeRequired)
                    {
                        Invoke(delegateConf);
                    }
                    else
                    {
                        delegateConf.Invoke();
                    }
                }
                callbackResponse?.Invoke(response);
            }
            catch (ObjectDisposedException)
            {
                // ignored
            }
        }

        /// <summary>
        /// Display a user proof warning box
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="callbackResponse"></param>
        public void ShowUserProofWarningBox(string title, string message, Action<bool> callbackResponse)
        {
            bool response = false;
            MethodInvoker delegateConf = delegate
            {
                var box = new UserProofWarningBox(title, message);
                response = box.ShowDialog(this) == DialogResult.OK;
            };
            try
            {
                if (InvokeRequired)
                {
                    Invoke(delegateConf);
                }
                else
                {
                    delegateConf.Invoke();
                }
                callbackResponse?.Invoke(response);
            }
            catch (ObjectDisposedException)
            {
                // ignored
            }
        }
        /// <summary>
        /// Sets or clears the wait cursor on the form only. Like other InvokeMethode calls, it is
        /// dropped once the view is closing.
        /// </summary>
        public void SetWaitCursor(bool enabled)
        {
            MethodInvoker delegateSetWait = delegate
            {
                if (enabled)
                {
                    this.Cursor = Cursors.WaitCursor;
                }
                else
                {
                    this.Cursor = Cursors.Default;
                }
            };
            InvokeMethode(delegateSetWait);
        }
        /// <summary>
        /// The style is stored whatever its value. The 2015 and 2026 variants of each shade share
        /// one hook, and any other style changes nothing visible.
        /// </summary>
        public virtual void SetTheme(ThemeStyle theme)
        {
            this._theme = theme;
            switch (theme)
            {
                case ThemeStyle.VS2015Light:
                case ThemeStyle.VS2026Light:
                    this.SetThemeVS2015Light();
                    return;
                case ThemeStyle.VS2015Dark:
                case ThemeStyle.VS2026Dark:
                    this.SetThemeVS2015Dark();
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Blocks until the delegate has run when called off the UI thread.
        /// </summary>
        public void InvokeMethode(MethodInvoker uiDelegate)
        {
            InvokeMethode(uiDelegate, false);
        }

        /// <summary>
        /// Queues the delegate when called off the UI thread, but on the UI thread it still runs
        /// inline.
        /// </summary>
        public void InvokeMethodeAsync(MethodInvoker uiDelegate)
        {
            InvokeMethode(uiDelegate, true);
        }

        /// <summary>
        /// Width or height at zero or below falls back to 500 or 300 before DPI scaling. With a
        /// scale of 1.5 that gives a 750x450 box, a minimum of 450x450 and a maximum of 2100x1800.
        /// The box is disposed once it closes.
        /// </summary>
        public void DisplayWarningMessage(string title, string msg, int defaultWidth, int defaultHeight)
        {
            MethodInvoker delegateDisplay = delegate
            {
                if (defaultWidth <= 0)
                {
                    defaultWidth = 500;
                }
                if (defaultHeight <= 0)
                {
                    defaultHeight = 300;
                }
                var w = (int)(defaultWidth * this.DpiScaleFactor);
                var h = (int)(defaultHeight * this.DpiScaleFactor);
                var defWidth = (int)(300 * this.DpiScaleFactor);
                var maxw = (int)(1400 * this.DpiScaleFactor);
                var maxh = (int)(1200 * this.DpiScaleFactor);
                using (InputRichTextBox box = new InputRichTextBox(title, StringTable.Get(484201578), true, StringTable.Get(484201578))
                {
                    InputText = msg,
                    Height = h,
                    Width = w,
                    MinimumSize = new Size(defWidth, defWidth),
                    MaximumSize = new Size(maxw, maxh),
                    StartPosition = FormStartPosition.CenterScreen
                })
                {
                    box.ShowDialog(this);
                }
            };
            InvokeMethode(delegateDisplay);
        }

        /// <summary>
        /// Unlike DisplayWarningMessage, there is no fallback for sizes at zero or below and no
        /// maximum size. Only the 200-unit minimum is scaled alongside the given size.
        /// </summary>
        public void DisplayReport(string title, string buttonText, string logs, int defaultWidth = 600, int defaultHeight = 400)
        {
            MethodInvoker delegateDisplay = delegate
            {
                var w = (int)(defaultWidth * this.DpiScaleFactor);
                var h = (int)(defaultHeight * this.DpiScaleFactor);
                var defWidth = (int)(200 * this.DpiScaleFactor);
                using (InputRichTextBox box = new InputRichTextBox(title, buttonText, true, StringTable.Get(484201578))
                {
                    InputText = logs,
                    Height = h,
                    Width = w,
                    MinimumSize = new Size(defWidth, defWidth),
                    StartPosition = FormStartPosition.CenterScreen
                })
                {
                    box.ShowDialog(this);
                }
            };
            InvokeMethode(delegateDisplay);
        }

        /// <summary>
        /// Casts to T, so a presenter of another type throws InvalidCastException. Assigning it
        /// goes through the Presenter setter and so may turn on menu validation.
        /// </summary>
        public virtual void RegisterPresenter(IPresenter myPresenter)
        {
            this.Presenter = (T)myPresenter;
        }

        /// <summary>
        /// Light theme hook; the base only sets the form's back color.
        /// </summary>
        protected virtual void SetThemeVS2015Light()
        {
            this.BackColor = ColorVS2015Light.Light;
        }

        /// <summary>
        /// Dark theme hook; the base only sets the form's back color.
        /// </summary>
        protected virtual void SetThemeVS2015Dark()
        {
            this.BackColor = ColorVS2015Dark.Dark;
        }

        /// <summary>
        /// The scale is the DPI reported for _control divided by 96, so 144 DPI gives 1.5. It is
        /// passed along with the runtime type so that images are looked up for the subclass.
        /// </summary>
        protected Image GetImage(string resourceName, Size size)
        {
            var resized = _control.GetDeviceDpi() / 96f;
            return SvgFactory.GetImage(resourceName, size, GetType(), resized);
        }

        /// <summary>
        /// The menu item handlers are detached on every call, whether or not disposing is true. The
        /// strip is disposed only if it is still alive, and the form's ContextMenuStrip reference
        /// is cleared with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && ((components != null)))
            {
                components.Dispose();
            }
            _cmnuItemRenameTabTitle.Click -= On_RenameTabTitle_Click;
            _cmnuItemCopy.Click -= On_Copy_Click;
            _cmnuItemPaste.Click -= On_Paste_Click;
            if (disposing && _cmStrip != null && !_cmStrip.IsDisposed)
            {
                _cmStrip.Dispose();
                _cmStrip = null;
                this.ContextMenuStrip = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Finds the main view through the presenter chain, falling back to this view when it is
        /// itself an IViewWinMain, and switches menu validation on. Any exception is swallowed, so
        /// a partly built presenter chain does not stop the presenter from being assigned.
        /// </summary>
        protected void ActivateMenuValidation()
        {
            try
            {
                if (!ActivateMainFormValidation)
                {
                    return;
                }
                var mainView = (this.Presenter?.ViewManager?.MainPresenter?.ViewInterface as IViewWinMain);
                if (mainView == null)
                {
                    mainView = (this as IViewWinMain);
                }
                ControlHelper.ActivateMenuValidation(this, mainView, true);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Mirror of ActivateMenuValidation that switches validation off. CloseView calls it first,
        /// and it swallows every exception in the same way.
        /// </summary>
        protected void DisactivateMenuValidation()
        {
            try
            {
                if (!ActivateMainFormValidation)
                {
                    return;
                }
                var mainView = (this.Presenter?.ViewManager?.MainPresenter?.ViewInterface as IViewWinMain);
                if (mainView == null)
                {
                    mainView = (this as IViewWinMain);
                }
                ControlHelper.ActivateMenuValidation(this, mainView, false);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Acts only when forced or when the view floats, and only if the main view is a Form. The
        /// validation is queued through InvokeMethodeAsync, so it is dropped while this view is
        /// closing and runs inline on this view's UI thread.
        /// </summary>
        protected void CallValidateFromFloatingView(bool forceValidate = false)
        {
            try
            {
                if (forceValidate || ((DockHandler) != null && ((DockHandler)).DockState == DockState.Float))
                {
                    IView mainView = this.Presenter?.ViewManager?.MainPresenter?.ViewInterface;
                    System.Windows.Forms.Form form = (mainView as System.Windows.Forms.Form);
                    if (form != null)
                    {
                        MethodInvoker delegateValidate = delegate
                        {
                            form.Validate();
                        };
                        InvokeMethodeAsync(delegateValidate);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Hook called each time ReadOnlyView is set, with the new value.
        /// </summary>
        protected virtual void DisplayReadOnlyView(bool value)
        {

        }

        /// <summary>
        /// Enable the control only when the form is not readonly
        /// </summary>
        /// <param name="c"></param>
        protected bool EnabledControl(Control c, bool value)
        {
            bool currentState = (value);
            if (c == null)
            {
                return currentState;
            }
            if (_readOnly)
            {
                currentState = c.Enabled = false;
            }
            else
            {
                c.Enabled = value;
            }
            return currentState;
        }

        /// <summary>
        /// Same read-only rule as the Control overload, for tool strip buttons, which are not
        /// Controls.
        /// </summary>
        protected bool EnabledControl(ToolStripButton c, bool value)
        {
            bool currentState = (value);
            if (c == null)
            {
                return currentState;
            }
            if (_readOnly)
            {
                currentState = c.Enabled = false;
            }
            else
            {
                c.Enabled = value;
            }
            return currentState;
        }

        protected bool EnabledControl(ToolStripMenuItem c, bool value)
        {
            bool currentState = (value);
            if (c == null)
            {
                return currentState;
            }
            if (_readOnly)
            {
                currentState = c.Enabled = false;
            }
            else
            {
                c.Enabled = value;
            }
            return currentState;
        }

        protected bool EnabledControl(ToolStripSplitButton c, bool value)
        {
            bool currentState = (value);
            if (c == null)
            {
                return currentState;
            }
            if (_readOnly)
            {
                currentState = c.Enabled = false;
            }
            else
            {
                c.Enabled = value;
            }
            return currentState;
        }

        /// <summary>
        /// Same rule for DevExpress bar items, which are not Controls either.
        /// </summary>
        protected bool EnabledControl(DevExpress.XtraBars.BarItem c, bool value)
        {
            bool currentState = (value);
            if (c == null)
            {
                return currentState;
            }
            if (_readOnly)
            {
                currentState = c.Enabled = false;
            }
            else
            {
                c.Enabled = value;
            }
            return currentState;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The presenter is asked whether closing is allowed only when it is not already
            // closing the view. A refusal cancels the close before any flag changes.
            if (this.Presenter.IsClosingView == false)
            {
                if (this.Presenter.ViewCanClose() == false)
                {
                    e.Cancel = true;
                    return;
                }
            }
            _closing = true;
            // A close not started by CloseView is cancelled, and the presenter is asked to handle
            // it. If the presenter calls CloseView during that call, _closeOk is now true and the
            // cancel is lifted. Otherwise _closing is reset so that UI delegates run again.
            if (!this._closeOk)
            {
                e.Cancel = true;
                this.Presenter.ViewCloseAsked();
                if (_closeOk)
                {
                    e.Cancel = false;
                }
                else
                {
                    _closing = false;
                }
            }
            // A cancelled attempt leaves the flag false, so the next attempt raises FormClosing
            // again. Handlers still receive cancelled attempts, with Cancel set to true.
            if (!_formClosingRaised)
            {
                _formClosingRaised = !e.Cancel;
                base.OnFormClosing(e);
            }
        }

        /// <summary>
        /// Mono's Form drops a WM_CLOSE while a modal form is shown (it disables the other forms)
        /// or active, where Windows closes the form: a modeless view then closes here, so that it
        /// and its presenter go (the docked views the project wizard resets from its dialog, the
        /// import's splash under the import tags dialog).
        /// Once a closed view is gone, Mono's Form selects the active form's active control again;
        /// where that control is this view or one of its controls (Windows moves it on), the focus
        /// goes to the dock panel first, so the closed view's controls are not selected.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // Before a modeless view handles a close, focus moves from this view or its child to
            // the dock panel of the active form, provided that form holds the panel.
            if (m.Msg == 0x0010 && !Modal && ActiveForm is { } owner && owner != this && owner.ActiveControl is { } focused
                && (focused == this || Contains(focused)) && DockHandler.DockPanel is { } dockPanel && owner.Contains(dockPanel))
            {
                owner.ActiveControl = dockPanel;
            }
            // The conditions are checked on every runtime, not only under Mono. The closing
            // sequence is run by hand: FormClosed and Dispose follow only when the close is not
            // cancelled and a nested CloseView has not already disposed the form. The message
            // never reaches the base window procedure.
            if (m.Msg == 0x0010 && !Modal && (!Enabled || ActiveForm is { Modal: true } active && active != this && !active.Contains(this)))
            {
                var closing = new FormClosingEventArgs(CloseReason.UserClosing, false);
                OnFormClosing(closing);
                if (!closing.Cancel && !IsDisposed)
                {
                    OnFormClosed(new FormClosedEventArgs(CloseReason.UserClosing));
                    Dispose();
                }
                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Set as the dock handler's persist-string callback in the constructor, so saved layouts
        /// record the form's Name.
        /// </summary>
        protected string GetPersistStringFromContent()
        {
            return base.Name;
        }

        /// <summary>
        /// Hands each mergeable tool strip, found directly on the form or inside Panels, to the
        /// presenter. It is wired to both Activated and Enter, so the same strips can be reported
        /// more than once.
        /// </summary>
        protected void WinFormView_Enter(object sender, EventArgs e)
        {
            foreach (ToolStrip toolStrip in GetToolStripsOfControlsRecursive(this.Controls))
            {
                if (toolStrip.AllowMerge)
                {
                    ObjectEventArgs args = new ObjectEventArgs(toolStrip);
                    this.Presenter.ViewFormActivated(args);
                }
            }
        }

        /// <summary>
        /// Reports every tool strip, merge flag or not. It is wired to Deactivate, Leave and,
        /// through ViewWin_FormClosing, the closing of the form.
        /// </summary>
        protected void WinFormView_Leave(object sender, EventArgs e)
        {
            foreach (ToolStrip toolStrip in GetToolStripsOfControlsRecursive(this.Controls))
            {
                ObjectEventArgs args = new ObjectEventArgs(toolStrip);
                this.Presenter.ViewFormDeActivate(args);
            }
        }
        /// <summary>
        /// Called when the tab menu opens. An override can set e.Cancel to stop it, but assigning a
        /// new object to e does not reach the menu.
        /// </summary>
        protected virtual void OnContextMenuOpening(ContextMenuStrip menuStrip, ref CancelEventArgs e)
        {

        }
        /// <summary>
        /// Runs only from the copy item, and only when both the tab-menu flag and AllowViewCopy are
        /// true.
        /// </summary>
        protected virtual void OnViewCopy()
        {

        }

        /// <summary>
        /// Runs only from the paste item, and only when both the tab-menu flag and AllowViewPaste
        /// are true.
        /// </summary>
        protected virtual void OnViewPaste()
        {

        }

        /// <summary>
        /// This method control the execution of form delegate actions.
        /// </summary>
        /// <param name="uiDelegate">The form delegate
        /// that should be executed</param>
        ///
        private void InvokeMethode(MethodInvoker uiDelegate, bool async)
        {
            // While closing, the delegate is dropped without running or logging.
            if (_closing == false)
            {
                // Off the UI thread the delegate is marshalled. On it, the delegate runs inline
                // even for the async variant.
                if (((InvokeRequired)))
                {
                    try
                    {
                        // Invoke passes exceptions from the delegate back here, so a delegate
                        // throwing ObjectDisposedException or NullReferenceException is also
                        // absorbed. With BeginInvoke, exceptions from the delegate surface on the
                        // UI thread instead.
                        if (async)
                            BeginInvoke(uiDelegate);
                        else
                            Invoke(uiDelegate);
                    }
                    catch (ObjectDisposedException odex)
                    {
                        // _closing is read again because a close may have started while the call
                        // was pending. An ObjectDisposedException is logged only when no close
                        // explains it.
                        if (_closing == false)
                        {
                            GetLogger().Fatal(odex.Message, odex);
                        }
                    }
                    catch (NullReferenceException)
                    {
                        //Nothing
                    }
                }
                else
                {
                    uiDelegate();
                }
            }
        }

        /// <summary>
        /// Designer setup. It builds the tab menu with its three items inside components and wires
        /// its Opening event. It also wires Activated and Enter to the enter handler, Deactivate
        /// and Leave to the leave handler, and FormClosing and Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            _cmStrip = new ContextMenuStrip(this.components);
            _cmnuItemRenameTabTitle = new ToolStripMenuItem();
            _cmnuItemCopy = new ToolStripMenuItem();
            _cmnuItemPaste = new ToolStripMenuItem();
            _cmStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmStrip
            // 
            _cmStrip.Items.AddRange(new ToolStripItem[] { _cmnuItemRenameTabTitle, _cmnuItemCopy, _cmnuItemPaste });
            _cmStrip.Name = StringTable.Get(484196313);
            _cmStrip.Size = new System.Drawing.Size(114, 70);
            _cmStrip.Opening += cmStrip_Opening;
            //  
            // cmnuItemRenameTabTitle
            //  
            _cmnuItemRenameTabTitle.Name = StringTable.Get(484196289);
            _cmnuItemRenameTabTitle.Size = new System.Drawing.Size(113, 22);
            _cmnuItemRenameTabTitle.Tag = StringTable.Get(484196256);
            _cmnuItemRenameTabTitle.Text = StringTable.Get(484207027);
            // 
            // cmnuItemCopy
            // 
            _cmnuItemCopy.Name = StringTable.Get(484196253);
            _cmnuItemCopy.Size = new System.Drawing.Size(113, 22);
            _cmnuItemCopy.Tag = StringTable.Get(484204593);
            _cmnuItemCopy.Text = StringTable.Get(484204832);
            //  
            // cmnuItemPaste
            //  
            _cmnuItemPaste.Name = StringTable.Get(484196218);
            _cmnuItemPaste.Size = new System.Drawing.Size(113, 22);
            _cmnuItemPaste.Tag = StringTable.Get(484206167);
            _cmnuItemPaste.Text = StringTable.Get(484204827);
            // 
            // ViewWin
            // 
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Font = new System.Drawing.Font(StringTable.Get(484205250), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = StringTable.Get(484189032);
            this.ShowInTaskbar = false;
            _cmStrip.ResumeLayout(false);
            this.Deactivate += WinFormView_Leave;
            this.Activated += WinFormView_Enter;
            this.Enter += WinFormView_Enter;
            this.Leave += WinFormView_Leave;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ViewWin_FormClosing);
            this.Load += new System.EventHandler(this.ViewWin_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void ViewWin_Load(object sender, EventArgs e)
        {
            // Centers the form by hand for CenterParent and CenterScreen; other start positions
            // are left alone.
            switch (base.StartPosition)
            {
                case FormStartPosition.CenterParent:
                    this.CenterToParent();
                    break;
                case FormStartPosition.CenterScreen:
                    this.CenterToScreen();
                    break;
                default:
                    break;
            }
            // The presenter's ready callback runs only if a presenter is set, but the view counts
            // as loaded either way.
            if (this.Presenter != null)
            {
                this.Presenter.CheckAndExecuteOnViewReady();
            }
            _firstLoad = true;
        }

        /// <summary>
        /// The thread only posts ShowDialog to the parent's UI thread when the parent is a view.
        /// Without one, it runs its own message loop on the new thread, a modeless one: Mono's
        /// modal loop disables the forms of every thread from this one (Windows, of this thread).
        /// Under Mono the window is shown on this UI thread instead, and painted once it can be
        /// seen, as the thread goes on with the work behind it without pumping: Mono's X11 driver
        /// reads the events of all threads from one display connection, so a loop on another
        /// thread takes the event that this thread waits for while it scrolls a window (a graph
        /// painted by the layout of an opening project), and this thread hangs.
        /// </summary>
        private void EntryWhithParentDialog(IView parentWindow)
        {
            // Mono is detected by the presence of the Mono.Runtime type. This branch is only taken
            // when the parent is not a form view, and the window is then shown on the calling
            // thread without a thread of its own.
            if (!(parentWindow is IViewWinform) && Type.GetType("Mono.Runtime") != null)
            {
                Show();
                Atom.Mvp.Form.Lib.X11.PaintWhenViewable(this);
                return;
            }
            // Any other case gets a new thread. StartLoopModeless decides whether that thread only
            // posts the dialog to the parent view or runs its own message loop.
            Thread t = new Thread(new ParameterizedThreadStart(StartLoopModeless))
            {
                Name = StringTable.Get(484195398),
                Priority = ThreadPriority.Normal
            };
            // WinForms windows and dialogs need a single-threaded apartment on the thread that
            // runs them.
            t.SetApartmentState(ApartmentState.STA);
            t.Start(parentWindow);
        }

        /// <summary>
        /// Starts the same thread as the modeless path, then joins it. Without a parent view, the
        /// caller waits until the window's own loop ends. With a parent view, the thread only posts
        /// the dialog and ends, so the join returns at once.
        /// </summary>
        private void EntryWhithParentDialogModal(IView parentWindow)
        {
            Thread t = new Thread(new ParameterizedThreadStart(StartLoopModeless))
            {
                Name = StringTable.Get(484195363),
                Priority = ThreadPriority.Normal
            };
            t.SetApartmentState(ApartmentState.STA);
            t.Start(parentWindow);
            t.Join();
        }

        private void StartLoopModeless(object parentWindow)
        {
            try
            {
                // Nothing is shown when no presenter is registered or it is already closing the
                // view.
                if (this.Presenter == null || this.Presenter.IsClosingView)
                {
                    return;
                }
                var winWin = parentWindow as IViewWinform;
                if (winWin != null)
                {
                    winWin.InvokeMethodeAsync(delegate
                    {
                        try
                        {
                            // The state is checked again when the posted delegate runs, because
                            // the view may have been shown, disposed or closed since it was
                            // posted.
                            if (!IsDisposed && !(Visible) && this.Presenter != null && this.Presenter.IsClosingView == false)
                            {
                                ShowDialog(parentWindow as IWin32Window);
                            }
                        }
                        catch (ObjectDisposedException)
                        {
                            // ignored
                        }
                        catch (InvalidOperationException)
                        {
                            // ignored
                        }
                    });
                }
                else
                {
                    if ((!IsDisposed && !(Visible) && this.Presenter != null && this.Presenter.IsClosingView == false))
                    {
                        // Application.Run blocks this thread until the form closes, and the thread
                        // then ends.
                        Application.Run(this);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Reports the tool strips as deactivated when the form starts closing.
        /// </summary>
        private void ViewWin_FormClosing(object sender, FormClosingEventArgs e)
        {
            WinFormView_Leave(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns the strips depth first, in control order. It descends only into Panels and their
        /// subclasses; other containers and the strips' own children are not searched.
        /// </summary>
        private IEnumerable<ToolStrip> GetToolStripsOfControlsRecursive(Control.ControlCollection controlCollection)
        {
            var toolStrips = new List<ToolStrip>();
            foreach (Control control in controlCollection)
            {
                var strip = control as ToolStrip;
                if (strip != null)
                {
                    toolStrips.Add(strip);
                    continue;
                }
                var panel = control as Panel;
                if (panel != null)
                {
                    toolStrips.AddRange(GetToolStripsOfControlsRecursive(panel.Controls));
                }
            }
            return toolStrips;
        }

        /// <summary>
        /// Forwards the strip's Opening event to the virtual hook.
        /// </summary>
        private void cmStrip_Opening(object sender, CancelEventArgs e)
        {
            OnContextMenuOpening(this._cmStrip, ref e);
        }

        /// <summary>
        /// Needs both the tab-menu flag and AllowTitleRename. Each click creates a new modeless
        /// RenameForm, placed at the screen position of the form's client origin and as wide as the
        /// form.
        /// </summary>
        private void On_RenameTabTitle_Click(object sender, System.EventArgs e)
        {
            if (this.ActivateRenameCopyPasteMenuOnTabPage)
            {
                if (AllowTitleRename)
                {
                    var rf = new RenameForm();
                    rf.TitleText = this.Text;
                    rf.TitleTextChanged += new System.EventHandler<EventArgsOneParameter<string>>(rf_TitleTextChanged);
                    rf.Width = this.Width;
                    rf.Location = new System.Drawing.Point(this.PointToScreen(System.Drawing.Point.Empty).X, this.PointToScreen(System.Drawing.Point.Empty).Y);
                    rf.Show();
                }
            }
        }

        private void On_Copy_Click(object sender, System.EventArgs e)
        {
            if (this.ActivateRenameCopyPasteMenuOnTabPage)
            {
                if (AllowViewCopy)
                {
                    OnViewCopy();
                }
            }
        }

        private void On_Paste_Click(object sender, System.EventArgs e)
        {
            if (this.ActivateRenameCopyPasteMenuOnTabPage)
            {
                if (AllowViewPaste)
                {
                    OnViewPaste();
                }
            }
        }


        /// <summary>
        /// Empty or whitespace-only titles are ignored. An accepted title updates both the form
        /// caption and the dock tab text.
        /// </summary>
        private void rf_TitleTextChanged(object sender, EventArgsOneParameter<string> e)
        {
            if (!string.IsNullOrWhiteSpace(e.Arg))
            {
                this.Text = e.Arg;
                this.TabText = e.Arg;
            }
        }
        #region Add DockHandler

        /// <summary>
        /// Created once in InitializeDockHandler and exposed read-only through DockHandler.
        /// </summary>
        private DockContentHandler _dockHandler;

        [Browsable(false)]
        public DockContentHandler DockHandler
        {
            get { return _dockHandler; }
        }


        /// <summary>
        /// Does nothing unless the view is inside a dock panel. The main menu strip gets the
        /// panel's theme. The form's context menu gets it only when the tab menu flag is on and the
        /// tab header holds a different strip object from the form's ContextMenuStrip.
        /// </summary>
        public void ApplyTheme()
        {
            DockPanel dockPanel = DockHandler?.DockPanel;
            if (dockPanel != null)
            {
                if (MainMenuStrip != null)
                {
                    dockPanel.Theme.ApplyTo(MainMenuStrip);
                }
                if (ActivateRenameCopyPasteMenuOnTabPage && DockHandler.TabPageContextMenuStrip != ContextMenuStrip)
                {
                    dockPanel.Theme.ApplyTo(this.ContextMenuStrip);
                }
            }
        }

        /// <summary>
        /// Forwards dock activation to Form.OnActivated, so the Activated event, and with it
        /// WinFormView_Enter, also fires when the dock panel activates this content.
        /// </summary>
        void IDockContent.OnActivated(EventArgs e)
        {
            this.OnActivated(e);
        }

        /// <summary>
        /// Forwards dock deactivation to Form.OnDeactivate, which raises Deactivate and so
        /// WinFormView_Leave.
        /// </summary>
        void IDockContent.OnDeactivate(EventArgs e)
        {
            this.OnDeactivate(e);
        }

        /// <summary>
        /// With deeply nested content and a handle, the base handler is deferred until the current
        /// message is done. Without a handle, BeginInvoke cannot be used, so it runs immediately.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            DockPanel dockPanel = DockHandler?.DockPanel;
            if (dockPanel != null && dockPanel.SupportDeeplyNestedContent && this.IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(() => base.OnSizeChanged(e)));
                return;
            }
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Passed to the handler's constructor and returns the full type name. The constructor then
        /// replaces that callback with GetPersistStringFromContent.
        /// </summary>
        protected virtual string GetPersistString()
        {
            return GetType().ToString();
        }

        /// <summary>
        /// When PatchController's flag is null or false, the view copies its parent's font each
        /// time the parent changes to a non-null one.
        /// </summary>
        private void InitializeDockHandler()
        {
            _dockHandler = new DockContentHandler(this, GetPersistString);
            if (!PatchController.EnableFontInheritanceFix.GetValueOrDefault())
            {
                ParentChanged += delegate
                {
                    if (Parent != null) Font = Parent.Font;
                };
            }
        }

        #endregion
        /// <summary>
        /// Lets IView callers subscribe to the form's own Load event.
        /// </summary>
        event EventHandler IView.Load
        {
            add => base.Load += value;
            remove => base.Load -= value;
        }

        /// <summary>
        /// Lets IView callers subscribe to the form's own Shown event.
        /// </summary>
        event EventHandler IView.Shown
        {
            add => base.Shown += value;
            remove => base.Shown -= value;
        }
    }
}
