/*
 * Presents a login dialog that collects server address, port, connection mode, account type, user
 * name and password, and hands them to the presenter through ViewAskConnectWcf. A connect attempt
 * starts from the Connect or Offline button, or from Enter in the address, port, account type,
 * user name or password box. The presenter fills the address and mode boxes directly. User names
 * and the Windows name are only cached in fields until SetAccountType rebuilds the user name box.
 * SetConnectionStatus ends each attempt, and only a failure re-enables the buttons that Connect
 * disabled. Delete in the address or user box removes the selected entry and reports it to the
 * presenter.
 */
using Atom.Mvp.Form.Themes;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraLayout.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Lib.WcfForm
{
    /// <summary>
    /// Login view behind IViewWcfConnection. Each public property either marshals onto the UI
    /// thread through InvokeMethode or only caches a value in a field; the cached ones show up in
    /// the user name box when SetAccountType runs.
    /// </summary>
    public class ViewWcfConnection : WcfConnectionFormDesign, IViewWcfConnection
    {
        /// <summary>
        /// Saved named users. They are loaded into the user name drop-down only while the account
        /// type is not Windows; a null list leaves the drop-down empty.
        /// </summary>
        private List<string> _offlineUserList;

        /// <summary>
        /// Last named-user name. It is restored when switching back from Windows authentication,
        /// and SetAccountType refreshes it from the typed text before switching to Windows.
        /// </summary>
        private string _offlineUserName;
        /// <summary>
        /// Shown in the user name box, which is then disabled, each time SetAccountType runs with
        /// Windows authentication. It stays null until WindowsUserName is set. SetAccountType also
        /// compares the typed text with it, so that the Windows name is never saved as the
        /// named-user name.
        /// </summary>
        private string _windowsUserName;

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditServerAdress;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit_UserName;
        private DevExpress.XtraEditors.TextEdit textEditPassword;
        private DevExpress.XtraEditors.SimpleButton simpleButtonConnect;
        private DevExpress.XtraEditors.SimpleButton simpleButtonCancel;
        private DevExpress.XtraEditors.MemoEdit memoEditMessage;
        private DevExpress.XtraEditors.SpinEdit spinEditPort;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditAccountType;
        private DevExpress.XtraEditors.SimpleButton simpleButtonOffline;
        private DevExpress.XtraLayout.LayoutControl layoutControl;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroupRoot;
        private DevExpress.XtraEditors.LabelControl labelControlUserIcon;
        private DevExpress.XtraEditors.LabelControl labelControlPortIcon;
        private DevExpress.XtraEditors.LabelControl labelControlServerIcon;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemPortIcon;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemPort;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemAccountType;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemUserIcon;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemUserName;
        private DevExpress.XtraEditors.LabelControl labelControlPasswordIcon;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemPasswordIcon;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemPassword;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemMessage;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemCancel;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemOffline;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemConnect;
        /// <summary>
        /// Docked on the left at 300 pixels with an empty root group; because it and groupLeft are
        /// protected, derived forms can reach them.
        /// </summary>
        protected DevExpress.XtraLayout.LayoutControl panelLeft;
        protected DevExpress.XtraLayout.LayoutControlGroup groupLeft;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemServerIcon;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit_ConnectionMode;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemServerAdress;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemConnectionMode;
        private DevExpress.XtraEditors.SimpleButton simpleButton_Proxy;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemButtonProxy;

        /// <summary>
        /// InitializeComponent must run before any property is used, because every accessor reads
        /// or writes the controls it creates.
        /// </summary>
        public ViewWcfConnection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Explicit implementations so the presenter can subscribe through IView without a direct
        /// reference to the Form events.
        /// </summary>
        event EventHandler IView.Load
        {
            // Handlers are attached straight to the Form event, so a presenter handler receives
            // this form as sender.
            add => this.Load += value;
            remove => this.Load -= value;
        }

        event EventHandler IView.Shown
        {
            add => this.Shown += value;
            remove => this.Shown -= value;
        }

        /// <summary>
        /// Replaces every saved address in the drop-down. The typed text is untouched, so a value
        /// set through ServerAdress stays even if it is no longer in the list.
        /// </summary>
        public List<string> ServerAdressList
        {
            set
            {
                MethodInvoker mi = delegate
                    {
                        // Clearing first makes a second assignment replace the list rather than
                        // append to it; a null value throws in the foreach inside the delegate.
                        this.comboBoxEditServerAdress.Properties.Items.Clear();
                        foreach (string item in value)
                        {
                            this.comboBoxEditServerAdress.Properties.Items.Add(item);
                        }
                    };
                this.InvokeMethode(mi);
            }
        }

        /// <summary>
        /// Only stores the list. The drop-down picks it up the next time SetAccountType runs for a
        /// named account.
        /// </summary>
        public List<string> UserList
        {
            set
            {
                // The reference is kept, not copied, so SetAccountType later calls ToArray on
                // whatever that list holds at that moment.
                _offlineUserList = value;
            }
        }

        /// <summary>
        /// The connection mode box sorts its items, so the display order does not follow the order
        /// of this sequence.
        /// </summary>
        public IEnumerable<string> ConnectionModeList
        {
            set
            {
                MethodInvoker m = delegate
                {
                    this.comboBoxEdit_ConnectionMode.Properties.Items.Clear();
                    foreach (string item in value)
                    {
                        this.comboBoxEdit_ConnectionMode.Properties.Items.Add(item);
                    }
                };
                this.InvokeMethode(m);
            }
        }

        /// <summary>
        /// The getter blocks on InvokeMethode and returns the text read on the UI thread; res stays
        /// empty only if the delegate does not run.
        /// </summary>
        public string ServerAdress
        {
            get
            {
                string res = string.Empty;
                MethodInvoker m = delegate { res = this.comboBoxEditServerAdress.Text; };
                this.InvokeMethode(m);
                return res;
            }
            set
            {
                MethodInvoker m = delegate { this.comboBoxEditServerAdress.Text = value; };
                this.InvokeMethode(m);
            }
        }

        /// <summary>
        /// The port editor's MaxValue is 65435, so the cast to int cannot overflow. The editor
        /// starts at zero.
        /// </summary>
        public int ServerPort
        {
            get
            {
                int res = 0;
                // IsFloatValue is false, so the editor holds whole numbers and the decimal-to-int
                // cast loses nothing.
                MethodInvoker m = delegate { res = (int)this.spinEditPort.Value; };
                this.InvokeMethode(m);
                return res;
            }
            set
            {
                MethodInvoker m = delegate { this.spinEditPort.Value = value; };
                this.InvokeMethode(m);
            }
        }

        /// <summary>
        /// The getter and setter touch different things. The getter reads the visible text, while
        /// the setter only stores the named-user name, which appears after SetAccountType.
        /// </summary>
        public string UserName
        {
            get
            {
                string res = string.Empty;
                MethodInvoker m = delegate { res = this.comboBoxEdit_UserName.Text; };
                this.InvokeMethode(m);
                return res;
            }
            set
            {
                _offlineUserName = value;
            }
        }

        public string ConnectionMode
        {
            set
            {
                MethodInvoker m = delegate { this.comboBoxEdit_ConnectionMode.Text = value; };
                this.InvokeMethode(m);
            }
            get
            {
                string res = string.Empty;
                MethodInvoker m = delegate { res = this.comboBoxEdit_ConnectionMode.Text; };
                this.InvokeMethode(m);
                return res;
            }
        }

        /// <summary>
        /// Index 1 of the account type box means Windows authentication and any other index,
        /// including -1 for no selection, means a named user. The items added in
        /// InitializeComponent must keep this order.
        /// </summary>
        public bool IsWindowsAuthentication
        {
            get
            {
                bool res = false;
                MethodInvoker m = delegate { res = (this.comboBoxEditAccountType.SelectedIndex == 1); };
                this.InvokeMethode(m);
                return res;
            }
            set
            {
                // If the index actually changes, SelectedIndexChanged runs SetAccountType. So
                // UserList, UserName and WindowsUserName should be cached before this is set if
                // they are to show. At start no item is selected, so the first assignment of
                // either value triggers the rebuild.
                MethodInvoker m = delegate { this.comboBoxEditAccountType.SelectedIndex = value ? 1 : 0; };
                this.InvokeMethode(m);
            }
        }

        /// <summary>
        /// Only cached; SetAccountType writes it into the user name box when Windows authentication
        /// is chosen.
        /// </summary>
        public string WindowsUserName
        {
            set
            {
                _windowsUserName = value;
            }
        }

        protected override void SetThemeVS2015Light()
        {
            // The base theme is applied first, then only the message box colours are replaced;
            // Connect and SetConnectionStatus overwrite ForeColor again on each attempt.
            base.SetThemeVS2015Light();
            this.memoEditMessage.BackColor = ColorVS2015Light.Light;
            this.memoEditMessage.ForeColor = ColorVS2015Light.Dark;
        }

        /// <summary>
        /// Runs directly on the calling thread, with no InvokeMethode. On success the buttons stay
        /// disabled, as Connect left them; only a failure enables them again so the user can retry.
        /// </summary>
        public void SetConnectionStatus(bool status, string message)
        {
            // On success, message is ignored and a fixed table string is shown; on failure,
            // message is shown as given.
            if (status)
            {
                this.memoEditMessage.ForeColor = System.Drawing.Color.Green;
                this.memoEditMessage.Text = StringTable.Get(932648485);
            }
            else
            {
                this.memoEditMessage.ForeColor = System.Drawing.Color.Red;
                this.memoEditMessage.Text = message;
                this.simpleButtonConnect.Enabled = true;
                this.simpleButtonCancel.Enabled = true;
            }
        }

        public void SetFocusOnPassword()
        {
            this.textEditPassword.Focus();
        }

        public void ActivateView()
        {
            this.Activate();
        }

        /// <summary>
        /// Uses the async invoke, so the button state may change after this call has returned.
        /// </summary>
        public void DisplayOfflineButton(bool value)
        {
            MethodInvoker m = delegate { this.simpleButtonOffline.Enabled = value; };
            this.InvokeMethodeAsync(m);
        }

        /// <summary>
        /// WS_EX_COMPOSITED makes Windows paint the whole window double-buffered, which reduces
        /// flicker while the layout rearranges.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;

                cp.ExStyle |= 0x02000000;// Turn on WS_EX_COMPOSITED
                return cp;
            }
        }


        /// <summary>
        /// false marks a normal attempt; only the Offline button passes true.
        /// </summary>
        private void OnSimpleButtonConnect_Click(object sender, EventArgs e)
        {
            this.Connect(false);
        }

        private void OnTextEditPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                this.Connect(false);
            }
        }

        /// <summary>
        /// Shared path for every Enter key, the Connect button and the Offline button. An empty
        /// port text stops before the presenter is called. Otherwise Connect and Cancel are
        /// disabled until SetConnectionStatus reports a failure, and the proxy setting is read
        /// fresh on each attempt.
        /// </summary>
        private void Connect(bool offline)
        {
            // Checking Text catches a cleared port box. On this path nothing reaches the presenter
            // and the buttons keep their current state.
            if (string.IsNullOrEmpty(this.spinEditPort.Text))
            {
                this.memoEditMessage.ForeColor = System.Drawing.Color.Red;
                this.memoEditMessage.Text = StringTable.Get(932648522);

            }
            else
            {
                this.memoEditMessage.ForeColor = System.Drawing.Color.Black;
                this.memoEditMessage.Text = StringTable.Get(932648554);
                this.simpleButtonConnect.Enabled = false;
                this.simpleButtonCancel.Enabled = false;

                // Called from event handlers on the UI thread, so the controls are read directly.
                // Only IsWindowsAuthentication goes through its invoking getter. The proxy setting
                // is loaded from storage on every attempt, so the latest dialog result applies.
                this.Presenter.ViewAskConnectWcf(this.comboBoxEditServerAdress.Text, (int)this.spinEditPort.Value, this.comboBoxEdit_ConnectionMode.Text, this.comboBoxEdit_UserName.Text, this.textEditPassword.Text, this.IsWindowsAuthentication, offline, Atom.Core.Proxy.ProxyManager.LoadProxySetting());
            }
        }

        private void OnSimpleButtonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Delete removes the chosen address from the box first and then tells the presenter, so
        /// the list can change here before the presenter has handled the removal. It only happens
        /// when an item is selected (index 0 or higher); typed text is never removed.
        /// </summary>
        private void OnComboBoxEditServerAdress_KeyDown(object sender, KeyEventArgs e)
        {
            // The index is read before the key test. Delete with only typed text (index -1)
            // therefore skips the first branch and does nothing. Example: selecting the third
            // entry gives index 2, RemoveAt(2) drops it, and the presenter receives that entry's
            // string.
            int selectedIndex = this.comboBoxEditServerAdress.SelectedIndex;
            if (e.KeyCode == Keys.Delete && selectedIndex >= 0)
            {
                string item = (string)this.comboBoxEditServerAdress.SelectedItem;
                // Removal is by index, so an identical string elsewhere in the list stays.
                this.comboBoxEditServerAdress.Properties.Items.RemoveAt(selectedIndex);
                this.Presenter.ViewAskRemoveServerAddress(item);
            }
            else if (e.KeyCode == Keys.Enter)
            {
                this.Connect(false);
            }
        }

        /// <summary>
        /// Same removal rule as for server addresses, applied to saved user names.
        /// </summary>
        private void OnComboBoxEditUserName_KeyDown(object sender, KeyEventArgs e)
        {
            int selectedIndex = this.comboBoxEdit_UserName.SelectedIndex;
            if (e.KeyCode == Keys.Delete && selectedIndex >= 0)
            {
                string item = (string)this.comboBoxEdit_UserName.SelectedItem;
                // Only SetAccountType rebuilds this box, from the list held for UserList, so the
                // name reappears then unless that list no longer contains it.
                this.comboBoxEdit_UserName.Properties.Items.RemoveAt(selectedIndex);
                this.Presenter.ViewAskRemoveUser(item);
            }
            else if (e.KeyCode == Keys.Enter)
            {
                this.Connect(false);
            }
        }

        private void OnComboBoxEditAccountType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs both for a user's choice and when the IsWindowsAuthentication setter changes
            // the index.
            this.SetAccountType();
        }

        /// <summary>
        /// Rebuilds the user name box for the current account type. For Windows, the box is locked
        /// to the cached Windows name; any other non-empty typed name is saved first so it can be
        /// restored later. For a named user, the cached name and the saved list come back. The
        /// password box is enabled only for named users.
        /// </summary>
        private void SetAccountType()
        {
            MethodInvoker m = delegate
            {
                // BeginUpdate and EndUpdate keep the drop-down from redrawing between the Clear
                // and the AddRange.
                this.comboBoxEdit_UserName.Properties.Items.BeginUpdate();
                this.comboBoxEdit_UserName.Properties.Items.Clear();

                // Nothing in this delegate changes the selected index, so the three reads of
                // IsWindowsAuthentication all agree.
                this.comboBoxEdit_UserName.Enabled = !IsWindowsAuthentication;
                if (IsWindowsAuthentication)
                {
                    // Example: the box shows user1 and the Windows name is winuser. Switching to
                    // Windows saves user1 in _offlineUserName and then shows winuser. If the box
                    // was empty or already showed winuser, the earlier cached name is kept.
                    if (!string.IsNullOrEmpty(this.comboBoxEdit_UserName.Text) && this.comboBoxEdit_UserName.Text != this._windowsUserName)
                    {
                        this._offlineUserName = this.comboBoxEdit_UserName.Text;
                    }
                    this.comboBoxEdit_UserName.Text = this._windowsUserName;
                }
                else
                {
                    // The cached name is set as text before the items are added, so it need not
                    // match any entry.
                    this.comboBoxEdit_UserName.Text = this._offlineUserName;
                    if (_offlineUserList != null)
                    {
                        // ToArray snapshots the list at this call, and duplicate entries are added
                        // as they are.
                        this.comboBoxEdit_UserName.Properties.Items.AddRange(this._offlineUserList.ToArray());
                    }
                }

                this.comboBoxEdit_UserName.Properties.Items.EndUpdate();

                this.textEditPassword.Enabled = !IsWindowsAuthentication;
            };
            this.InvokeMethode(m);
        }

        private void OnComboBoxEditAccountType_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                this.Connect(false);
            }
        }

        private void OnSpinEditPort_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                this.Connect(false);
            }
        }

        private void OnSimpleButtonOffline_Click(object sender, EventArgs e)
        {
            // The only caller that passes true; an offline attempt still goes through the empty
            // port check.
            this.Connect(true);
        }

        private void OnComboBoxEdit_ConnectionMode_EditValueChanged(object sender, EventArgs e)
        {
            // One particular connection mode, compared without regard to case, shows the proxy
            // button. The mode box then narrows to one column to leave room; every other mode
            // hides the button and widens the box to two columns.
            if (string.Equals(this.comboBoxEdit_ConnectionMode.Text, StringTable.Get(932648591), StringComparison.InvariantCultureIgnoreCase))
            {
                // Table columns 3 and 4 are 80 pixels each. Span 1 keeps the mode box in column 3
                // and frees column 4 for the proxy item. Span 2 stretches it over both while the
                // proxy item is hidden.
                this.layoutControlItemConnectionMode.OptionsTableLayoutItem.ColumnSpan = 1;
                this.layoutControlItemButtonProxy.Visibility = LayoutVisibility.Always;
            }
            else
            {
                this.layoutControlItemConnectionMode.OptionsTableLayoutItem.ColumnSpan = 2;
                this.layoutControlItemButtonProxy.Visibility = LayoutVisibility.Never;
            }
        }

        /// <summary>
        /// Edits the stored proxy setting. It is written back only when the dialog returns OK, and
        /// the next Connect reads the saved value.
        /// </summary>
        private void OnSimpleButton_Proxy_Click(object sender, EventArgs e)
        {
            // The using statement disposes the dialog whichever button closes it.
            FormProxy frm_proxy = new FormProxy();
            using (frm_proxy)
            {
                // Loaded fresh so the dialog always opens on the stored values.
                Atom.Core.Proxy.ProxySetting setting = Atom.Core.Proxy.ProxyManager.LoadProxySetting();
                frm_proxy.ProxyUrl = setting.ProxyString;
                frm_proxy.ProxyEnabled = setting.ProxyEnable;

                if (frm_proxy.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Only these two members are replaced; everything else in the loaded setting
                    // object is written back as it was loaded.
                    setting.ProxyString = frm_proxy.ProxyUrl;
                    setting.ProxyEnable = frm_proxy.ProxyEnabled;

                    Atom.Core.Proxy.ProxyManager.WriteProxySetting(setting);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Child components are disposed only on an explicit dispose; base.Dispose runs in both
            // cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places layoutControl on the right as a five-column, seven-row table. The columns are 36
        /// pixels, a stretching column, and three 80-pixel columns. The rows are five 42-pixel rows
        /// for address, port and mode, account type, user and password, then a stretching message
        /// row and a 32-pixel button row. panelLeft is docked on the left. The two account type
        /// items are added in the order IsWindowsAuthentication depends on. The port maximum is set
        /// to 65435, the mode box is sorted and closed to typing, and every event handler above is
        /// wired. ControlBox is off, so Cancel is the visible way to close.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraLayout.ColumnDefinition columnDefinition1 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition2 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition3 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition4 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition5 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition1 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition2 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition3 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition4 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition5 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition6 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition7 = new DevExpress.XtraLayout.RowDefinition();
            this.comboBoxEditAccountType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.layoutControl = new DevExpress.XtraLayout.LayoutControl();
            this.simpleButton_Proxy = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonConnect = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonOffline = new DevExpress.XtraEditors.SimpleButton();
            this.memoEditMessage = new DevExpress.XtraEditors.MemoEdit();
            this.simpleButtonCancel = new DevExpress.XtraEditors.SimpleButton();
            this.labelControlPasswordIcon = new DevExpress.XtraEditors.LabelControl();
            this.labelControlUserIcon = new DevExpress.XtraEditors.LabelControl();
            this.textEditPassword = new DevExpress.XtraEditors.TextEdit();
            this.comboBoxEdit_UserName = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControlPortIcon = new DevExpress.XtraEditors.LabelControl();
            this.labelControlServerIcon = new DevExpress.XtraEditors.LabelControl();
            this.spinEditPort = new DevExpress.XtraEditors.SpinEdit();
            this.comboBoxEditServerAdress = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBoxEdit_ConnectionMode = new DevExpress.XtraEditors.ComboBoxEdit();
            this.layoutControlGroupRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItemServerAdress = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemServerIcon = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemPortIcon = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemPort = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemAccountType = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemUserIcon = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemUserName = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemPasswordIcon = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemPassword = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemMessage = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemCancel = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemOffline = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemConnect = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemConnectionMode = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemButtonProxy = new DevExpress.XtraLayout.LayoutControlItem();
            this.panelLeft = new DevExpress.XtraLayout.LayoutControl();
            this.groupLeft = new DevExpress.XtraLayout.LayoutControlGroup();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditAccountType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl)).BeginInit();
            this.layoutControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditMessage.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_UserName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditServerAdress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_ConnectionMode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemServerAdress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemServerIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemPortIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemAccountType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemUserIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemUserName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemPasswordIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemPassword)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemMessage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemOffline)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemConnect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemConnectionMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemButtonProxy)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupLeft)).BeginInit();
            this.SuspendLayout();
            // 
            // comboBoxEditAccountType
            // 
            this.comboBoxEditAccountType.Location = new System.Drawing.Point(38, 102);
            this.comboBoxEditAccountType.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.comboBoxEditAccountType.Name = StringTable.Get(932648579);
            this.comboBoxEditAccountType.Properties.Appearance.Font = new System.Drawing.Font(StringTable.Get(932656022), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxEditAccountType.Properties.Appearance.Options.UseFont = true;
            this.comboBoxEditAccountType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditAccountType.Properties.Items.AddRange(new object[] {
            StringTable.Get(932648618),
            StringTable.Get(932648652)});
            this.comboBoxEditAccountType.Size = new System.Drawing.Size(272, 20);
            this.comboBoxEditAccountType.StyleController = this.layoutControl;
            this.comboBoxEditAccountType.TabIndex = 16;
            this.comboBoxEditAccountType.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxEditAccountType_SelectedIndexChanged);
            this.comboBoxEditAccountType.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnComboBoxEditAccountType_KeyDown);
            // 
            // layoutControl
            // 
            this.layoutControl.AutoScroll = false;
            this.layoutControl.Controls.Add(this.simpleButton_Proxy);
            this.layoutControl.Controls.Add(this.simpleButtonConnect);
            this.layoutControl.Controls.Add(this.simpleButtonOffline);
            this.layoutControl.Controls.Add(this.memoEditMessage);
            this.layoutControl.Controls.Add(this.simpleButtonCancel);
            this.layoutControl.Controls.Add(this.labelControlPasswordIcon);
            this.layoutControl.Controls.Add(this.labelControlUserIcon);
            this.layoutControl.Controls.Add(this.comboBoxEditAccountType);
            this.layoutControl.Controls.Add(this.textEditPassword);
            this.layoutControl.Controls.Add(this.comboBoxEdit_UserName);
            this.layoutControl.Controls.Add(this.labelControlPortIcon);
            this.layoutControl.Controls.Add(this.labelControlServerIcon);
            this.layoutControl.Controls.Add(this.spinEditPort);
            this.layoutControl.Controls.Add(this.comboBoxEditServerAdress);
            this.layoutControl.Controls.Add(this.comboBoxEdit_ConnectionMode);
            this.layoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl.Location = new System.Drawing.Point(300, 0);
            this.layoutControl.Name = StringTable.Get(932648820);
            this.layoutControl.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(540, 64, 650, 400);
            this.layoutControl.OptionsView.UseDefaultDragAndDropRendering = false;
            this.layoutControl.OptionsView.UseParentAutoScaleFactor = true;
            this.layoutControl.Root = this.layoutControlGroupRoot;
            this.layoutControl.Size = new System.Drawing.Size(316, 373);
            this.layoutControl.TabIndex = 14;
            // 
            // simpleButton_Proxy
            // 
            this.simpleButton_Proxy.Location = new System.Drawing.Point(238, 60);
            this.simpleButton_Proxy.Name = StringTable.Get(932648689);
            this.simpleButton_Proxy.Size = new System.Drawing.Size(72, 20);
            this.simpleButton_Proxy.StyleController = this.layoutControl;
            this.simpleButton_Proxy.TabIndex = 19;
            this.simpleButton_Proxy.Text = StringTable.Get(932649242);
            this.simpleButton_Proxy.ToolTip = StringTable.Get(932649229);
            this.simpleButton_Proxy.Click += new System.EventHandler(this.OnSimpleButton_Proxy_Click);
            // 
            // simpleButtonConnect
            // 
            this.simpleButtonConnect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButtonConnect.Location = new System.Drawing.Point(79, 344);
            this.simpleButtonConnect.Margin = new System.Windows.Forms.Padding(4);
            this.simpleButtonConnect.Name = StringTable.Get(932649266);
            this.simpleButtonConnect.Size = new System.Drawing.Size(74, 22);
            this.simpleButtonConnect.StyleController = this.layoutControl;
            this.simpleButtonConnect.TabIndex = 7;
            this.simpleButtonConnect.Text = StringTable.Get(932649250);
            this.simpleButtonConnect.Click += new System.EventHandler(this.OnSimpleButtonConnect_Click);
            // 
            // simpleButtonOffline
            // 
            this.simpleButtonOffline.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButtonOffline.Location = new System.Drawing.Point(159, 344);
            this.simpleButtonOffline.Margin = new System.Windows.Forms.Padding(4);
            this.simpleButtonOffline.Name = StringTable.Get(932649300);
            this.simpleButtonOffline.Size = new System.Drawing.Size(74, 22);
            this.simpleButtonOffline.StyleController = this.layoutControl;
            this.simpleButtonOffline.TabIndex = 9;
            this.simpleButtonOffline.Text = StringTable.Get(932649284);
            this.simpleButtonOffline.Click += new System.EventHandler(this.OnSimpleButtonOffline_Click);
            // 
            // memoEditMessage
            // 
            this.memoEditMessage.Location = new System.Drawing.Point(38, 212);
            this.memoEditMessage.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.memoEditMessage.Name = StringTable.Get(932649334);
            this.memoEditMessage.Properties.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.memoEditMessage.Properties.Appearance.Font = new System.Drawing.Font(StringTable.Get(932656022), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.memoEditMessage.Properties.Appearance.Options.UseBackColor = true;
            this.memoEditMessage.Properties.Appearance.Options.UseFont = true;
            this.memoEditMessage.Properties.ReadOnly = true;
            this.memoEditMessage.Size = new System.Drawing.Size(272, 127);
            this.memoEditMessage.StyleController = this.layoutControl;
            this.memoEditMessage.TabIndex = 9;
            // 
            // simpleButtonCancel
            // 
            this.simpleButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButtonCancel.Location = new System.Drawing.Point(239, 344);
            this.simpleButtonCancel.Margin = new System.Windows.Forms.Padding(4, 4, 6, 6);
            this.simpleButtonCancel.Name = StringTable.Get(932649375);
            this.simpleButtonCancel.Size = new System.Drawing.Size(71, 22);
            this.simpleButtonCancel.StyleController = this.layoutControl;
            this.simpleButtonCancel.TabIndex = 8;
            this.simpleButtonCancel.Text = StringTable.Get(932658349);
            this.simpleButtonCancel.Click += new System.EventHandler(this.OnSimpleButtonCancel_Click);
            // 
            // labelControlPasswordIcon
            // 
            this.labelControlPasswordIcon.Appearance.Image = ConnectionIcons.Password();
            this.labelControlPasswordIcon.Appearance.Options.UseImage = true;
            this.labelControlPasswordIcon.Location = new System.Drawing.Point(2, 170);
            this.labelControlPasswordIcon.Name = StringTable.Get(932649358);
            this.labelControlPasswordIcon.Size = new System.Drawing.Size(32, 32);
            this.labelControlPasswordIcon.StyleController = this.layoutControl;
            this.labelControlPasswordIcon.TabIndex = 18;
            // 
            // labelControlUserIcon
            // 
            this.labelControlUserIcon.Appearance.Image = ConnectionIcons.User();
            this.labelControlUserIcon.Appearance.Options.UseImage = true;
            this.labelControlUserIcon.Location = new System.Drawing.Point(2, 128);
            this.labelControlUserIcon.Name = StringTable.Get(932649404);
            this.labelControlUserIcon.Size = new System.Drawing.Size(32, 32);
            this.labelControlUserIcon.StyleController = this.layoutControl;
            this.labelControlUserIcon.TabIndex = 17;
            // 
            // textEditPassword
            // 
            this.textEditPassword.Location = new System.Drawing.Point(38, 186);
            this.textEditPassword.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.textEditPassword.Name = StringTable.Get(932649391);
            this.textEditPassword.Properties.Appearance.Font = new System.Drawing.Font(StringTable.Get(932656022), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textEditPassword.Properties.Appearance.Options.UseFont = true;
            this.textEditPassword.Properties.PasswordChar = '*';
            this.textEditPassword.Size = new System.Drawing.Size(272, 20);
            this.textEditPassword.StyleController = this.layoutControl;
            this.textEditPassword.TabIndex = 6;
            this.textEditPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTextEditPassword_KeyDown);
            // 
            // comboBoxEdit_UserName
            // 
            this.comboBoxEdit_UserName.Location = new System.Drawing.Point(38, 144);
            this.comboBoxEdit_UserName.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.comboBoxEdit_UserName.Name = StringTable.Get(932649437);
            this.comboBoxEdit_UserName.Properties.Appearance.Font = new System.Drawing.Font(StringTable.Get(932656022), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxEdit_UserName.Properties.Appearance.Options.UseFont = true;
            this.comboBoxEdit_UserName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEdit_UserName.Size = new System.Drawing.Size(272, 20);
            this.comboBoxEdit_UserName.StyleController = this.layoutControl;
            this.comboBoxEdit_UserName.TabIndex = 4;
            this.comboBoxEdit_UserName.ToolTip = StringTable.Get(932649422);
            this.comboBoxEdit_UserName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnComboBoxEditUserName_KeyDown);
            // 
            // labelControlPortIcon
            // 
            this.labelControlPortIcon.Appearance.Image = ConnectionIcons.Port();
            this.labelControlPortIcon.Appearance.Options.UseImage = true;
            this.labelControlPortIcon.Location = new System.Drawing.Point(2, 44);
            this.labelControlPortIcon.Name = StringTable.Get(932648990);
            this.labelControlPortIcon.Size = new System.Drawing.Size(32, 32);
            this.labelControlPortIcon.StyleController = this.layoutControl;
            this.labelControlPortIcon.TabIndex = 12;
            // 
            // labelControlServerIcon
            // 
            this.labelControlServerIcon.Appearance.Image = ConnectionIcons.Server();
            this.labelControlServerIcon.Appearance.Options.UseImage = true;
            this.labelControlServerIcon.Location = new System.Drawing.Point(2, 2);
            this.labelControlServerIcon.Name = StringTable.Get(932648976);
            this.labelControlServerIcon.Size = new System.Drawing.Size(32, 32);
            this.labelControlServerIcon.StyleController = this.layoutControl;
            this.labelControlServerIcon.TabIndex = 11;
            // 
            // spinEditPort
            // 
            this.spinEditPort.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinEditPort.Location = new System.Drawing.Point(38, 60);
            this.spinEditPort.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.spinEditPort.Name = StringTable.Get(932648960);
            this.spinEditPort.Properties.Appearance.Font = new System.Drawing.Font(StringTable.Get(932656022), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.spinEditPort.Properties.Appearance.Options.UseFont = true;
            this.spinEditPort.Properties.Appearance.Options.UseTextOptions = true;
            this.spinEditPort.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.spinEditPort.Properties.IsFloatValue = false;
            this.spinEditPort.Properties.Mask.EditMask = StringTable.Get(932657688);
            this.spinEditPort.Properties.MaxValue = new decimal(new int[] {
            65435,
            0,
            0,
            0});
            this.spinEditPort.Size = new System.Drawing.Size(112, 20);
            this.spinEditPort.StyleController = this.layoutControl;
            this.spinEditPort.TabIndex = 3;
            this.spinEditPort.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnSpinEditPort_KeyDown);
            // 
            // comboBoxEditServerAdress
            // 
            this.comboBoxEditServerAdress.Location = new System.Drawing.Point(38, 18);
            this.comboBoxEditServerAdress.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.comboBoxEditServerAdress.Name = StringTable.Get(932649007);
            this.comboBoxEditServerAdress.Properties.Appearance.Font = new System.Drawing.Font(StringTable.Get(932656022), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxEditServerAdress.Properties.Appearance.Options.UseFont = true;
            this.comboBoxEditServerAdress.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditServerAdress.Size = new System.Drawing.Size(272, 20);
            this.comboBoxEditServerAdress.StyleController = this.layoutControl;
            this.comboBoxEditServerAdress.TabIndex = 2;
            this.comboBoxEditServerAdress.ToolTip = StringTable.Get(932649422);
            this.comboBoxEditServerAdress.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnComboBoxEditServerAdress_KeyDown);
            // 
            // comboBoxEdit_ConnectionMode
            // 
            this.comboBoxEdit_ConnectionMode.Location = new System.Drawing.Point(158, 60);
            this.comboBoxEdit_ConnectionMode.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.comboBoxEdit_ConnectionMode.Name = StringTable.Get(932649048);
            this.comboBoxEdit_ConnectionMode.Properties.Appearance.Font = new System.Drawing.Font(StringTable.Get(932656022), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxEdit_ConnectionMode.Properties.Appearance.Options.UseFont = true;
            this.comboBoxEdit_ConnectionMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEdit_ConnectionMode.Properties.Sorted = true;
            this.comboBoxEdit_ConnectionMode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEdit_ConnectionMode.Size = new System.Drawing.Size(72, 20);
            this.comboBoxEdit_ConnectionMode.StyleController = this.layoutControl;
            this.comboBoxEdit_ConnectionMode.TabIndex = 2;
            this.comboBoxEdit_ConnectionMode.ToolTip = StringTable.Get(932649028);
            this.comboBoxEdit_ConnectionMode.EditValueChanged += new System.EventHandler(this.OnComboBoxEdit_ConnectionMode_EditValueChanged);
            // 
            // layoutControlGroupRoot
            // 
            this.layoutControlGroupRoot.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroupRoot.GroupBordersVisible = false;
            this.layoutControlGroupRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItemServerAdress,
            this.layoutControlItemServerIcon,
            this.layoutControlItemPortIcon,
            this.layoutControlItemPort,
            this.layoutControlItemAccountType,
            this.layoutControlItemUserIcon,
            this.layoutControlItemUserName,
            this.layoutControlItemPasswordIcon,
            this.layoutControlItemPassword,
            this.layoutControlItemMessage,
            this.layoutControlItemCancel,
            this.layoutControlItemOffline,
            this.layoutControlItemConnect,
            this.layoutControlItemConnectionMode,
            this.layoutControlItemButtonProxy});
            this.layoutControlGroupRoot.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            this.layoutControlGroupRoot.Name = StringTable.Get(932651014);
            columnDefinition1.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition1.Width = 36D;
            columnDefinition2.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition2.Width = 100D;
            columnDefinition3.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition3.Width = 80D;
            columnDefinition4.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition4.Width = 80D;
            columnDefinition5.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition5.Width = 80D;
            this.layoutControlGroupRoot.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new DevExpress.XtraLayout.ColumnDefinition[] {
            columnDefinition1,
            columnDefinition2,
            columnDefinition3,
            columnDefinition4,
            columnDefinition5});
            rowDefinition1.Height = 42D;
            rowDefinition1.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition2.Height = 42D;
            rowDefinition2.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition3.Height = 42D;
            rowDefinition3.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition4.Height = 42D;
            rowDefinition4.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition5.Height = 42D;
            rowDefinition5.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition6.Height = 100D;
            rowDefinition6.SizeType = System.Windows.Forms.SizeType.Percent;
            rowDefinition7.Height = 32D;
            rowDefinition7.SizeType = System.Windows.Forms.SizeType.Absolute;
            this.layoutControlGroupRoot.OptionsTableLayoutGroup.RowDefinitions.AddRange(new DevExpress.XtraLayout.RowDefinition[] {
            rowDefinition1,
            rowDefinition2,
            rowDefinition3,
            rowDefinition4,
            rowDefinition5,
            rowDefinition6,
            rowDefinition7});
            this.layoutControlGroupRoot.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlGroupRoot.Size = new System.Drawing.Size(316, 373);
            this.layoutControlGroupRoot.TextVisible = false;
            // 
            // layoutControlItemServerAdress
            // 
            this.layoutControlItemServerAdress.Control = this.comboBoxEditServerAdress;
            this.layoutControlItemServerAdress.Location = new System.Drawing.Point(36, 0);
            this.layoutControlItemServerAdress.Name = StringTable.Get(932649061);
            this.layoutControlItemServerAdress.OptionsTableLayoutItem.ColumnIndex = 1;
            this.layoutControlItemServerAdress.OptionsTableLayoutItem.ColumnSpan = 4;
            this.layoutControlItemServerAdress.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 6, 2, 2);
            this.layoutControlItemServerAdress.Size = new System.Drawing.Size(280, 42);
            this.layoutControlItemServerAdress.Text = StringTable.Get(932649107);
            this.layoutControlItemServerAdress.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItemServerAdress.TextSize = new System.Drawing.Size(70, 13);
            // 
            // layoutControlItemServerIcon
            // 
            this.layoutControlItemServerIcon.Control = this.labelControlServerIcon;
            this.layoutControlItemServerIcon.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItemServerIcon.Name = StringTable.Get(932649092);
            this.layoutControlItemServerIcon.Size = new System.Drawing.Size(36, 42);
            this.layoutControlItemServerIcon.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemServerIcon.TextVisible = false;
            // 
            // layoutControlItemPortIcon
            // 
            this.layoutControlItemPortIcon.Control = this.labelControlPortIcon;
            this.layoutControlItemPortIcon.Location = new System.Drawing.Point(0, 42);
            this.layoutControlItemPortIcon.Name = StringTable.Get(932649139);
            this.layoutControlItemPortIcon.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutControlItemPortIcon.Size = new System.Drawing.Size(36, 42);
            this.layoutControlItemPortIcon.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemPortIcon.TextVisible = false;
            // 
            // layoutControlItemPort
            // 
            this.layoutControlItemPort.Control = this.spinEditPort;
            this.layoutControlItemPort.Location = new System.Drawing.Point(36, 42);
            this.layoutControlItemPort.MinSize = new System.Drawing.Size(78, 40);
            this.layoutControlItemPort.Name = StringTable.Get(932649120);
            this.layoutControlItemPort.OptionsTableLayoutItem.ColumnIndex = 1;
            this.layoutControlItemPort.OptionsTableLayoutItem.ColumnSpan = 2;
            this.layoutControlItemPort.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutControlItemPort.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 6, 2, 2);
            this.layoutControlItemPort.Size = new System.Drawing.Size(120, 42);
            this.layoutControlItemPort.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItemPort.Text = StringTable.Get(932649162);
            this.layoutControlItemPort.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItemPort.TextSize = new System.Drawing.Size(70, 13);
            // 
            // layoutControlItemAccountType
            // 
            this.layoutControlItemAccountType.Control = this.comboBoxEditAccountType;
            this.layoutControlItemAccountType.Location = new System.Drawing.Point(36, 84);
            this.layoutControlItemAccountType.Name = StringTable.Get(932649153);
            this.layoutControlItemAccountType.OptionsTableLayoutItem.ColumnIndex = 1;
            this.layoutControlItemAccountType.OptionsTableLayoutItem.ColumnSpan = 4;
            this.layoutControlItemAccountType.OptionsTableLayoutItem.RowIndex = 2;
            this.layoutControlItemAccountType.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 6, 2, 2);
            this.layoutControlItemAccountType.Size = new System.Drawing.Size(280, 42);
            this.layoutControlItemAccountType.Text = StringTable.Get(932649191);
            this.layoutControlItemAccountType.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItemAccountType.TextSize = new System.Drawing.Size(70, 13);
            // 
            // layoutControlItemUserIcon
            // 
            this.layoutControlItemUserIcon.Control = this.labelControlUserIcon;
            this.layoutControlItemUserIcon.Location = new System.Drawing.Point(0, 126);
            this.layoutControlItemUserIcon.Name = StringTable.Get(932649744);
            this.layoutControlItemUserIcon.OptionsTableLayoutItem.RowIndex = 3;
            this.layoutControlItemUserIcon.Size = new System.Drawing.Size(36, 42);
            this.layoutControlItemUserIcon.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemUserIcon.TextVisible = false;
            // 
            // layoutControlItemUserName
            // 
            this.layoutControlItemUserName.Control = this.comboBoxEdit_UserName;
            this.layoutControlItemUserName.Location = new System.Drawing.Point(36, 126);
            this.layoutControlItemUserName.Name = StringTable.Get(932649729);
            this.layoutControlItemUserName.OptionsTableLayoutItem.ColumnIndex = 1;
            this.layoutControlItemUserName.OptionsTableLayoutItem.ColumnSpan = 4;
            this.layoutControlItemUserName.OptionsTableLayoutItem.RowIndex = 3;
            this.layoutControlItemUserName.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 6, 2, 2);
            this.layoutControlItemUserName.Size = new System.Drawing.Size(280, 42);
            this.layoutControlItemUserName.Text = StringTable.Get(932649777);
            this.layoutControlItemUserName.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItemUserName.TextSize = new System.Drawing.Size(70, 13);
            // 
            // layoutControlItemPasswordIcon
            // 
            this.layoutControlItemPasswordIcon.Control = this.labelControlPasswordIcon;
            this.layoutControlItemPasswordIcon.Location = new System.Drawing.Point(0, 168);
            this.layoutControlItemPasswordIcon.Name = StringTable.Get(932649765);
            this.layoutControlItemPasswordIcon.OptionsTableLayoutItem.RowIndex = 4;
            this.layoutControlItemPasswordIcon.Size = new System.Drawing.Size(36, 42);
            this.layoutControlItemPasswordIcon.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemPasswordIcon.TextVisible = false;
            // 
            // layoutControlItemPassword
            // 
            this.layoutControlItemPassword.Control = this.textEditPassword;
            this.layoutControlItemPassword.Location = new System.Drawing.Point(36, 168);
            this.layoutControlItemPassword.Name = StringTable.Get(932649806);
            this.layoutControlItemPassword.OptionsTableLayoutItem.ColumnIndex = 1;
            this.layoutControlItemPassword.OptionsTableLayoutItem.ColumnSpan = 4;
            this.layoutControlItemPassword.OptionsTableLayoutItem.RowIndex = 4;
            this.layoutControlItemPassword.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 6, 2, 2);
            this.layoutControlItemPassword.Size = new System.Drawing.Size(280, 42);
            this.layoutControlItemPassword.Text = StringTable.Get(932649850);
            this.layoutControlItemPassword.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItemPassword.TextSize = new System.Drawing.Size(70, 13);
            // 
            // layoutControlItemMessage
            // 
            this.layoutControlItemMessage.Control = this.memoEditMessage;
            this.layoutControlItemMessage.Location = new System.Drawing.Point(36, 210);
            this.layoutControlItemMessage.Name = StringTable.Get(932649837);
            this.layoutControlItemMessage.OptionsTableLayoutItem.ColumnIndex = 1;
            this.layoutControlItemMessage.OptionsTableLayoutItem.ColumnSpan = 4;
            this.layoutControlItemMessage.OptionsTableLayoutItem.RowIndex = 5;
            this.layoutControlItemMessage.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 6, 2, 2);
            this.layoutControlItemMessage.Size = new System.Drawing.Size(280, 131);
            this.layoutControlItemMessage.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemMessage.TextVisible = false;
            // 
            // layoutControlItemCancel
            // 
            this.layoutControlItemCancel.Control = this.simpleButtonCancel;
            this.layoutControlItemCancel.Location = new System.Drawing.Point(236, 341);
            this.layoutControlItemCancel.Name = StringTable.Get(932649882);
            this.layoutControlItemCancel.OptionsTableLayoutItem.ColumnIndex = 4;
            this.layoutControlItemCancel.OptionsTableLayoutItem.RowIndex = 6;
            this.layoutControlItemCancel.Padding = new DevExpress.XtraLayout.Utils.Padding(3, 6, 3, 6);
            this.layoutControlItemCancel.Size = new System.Drawing.Size(80, 32);
            this.layoutControlItemCancel.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemCancel.TextVisible = false;
            // 
            // layoutControlItemOffline
            // 
            this.layoutControlItemOffline.Control = this.simpleButtonOffline;
            this.layoutControlItemOffline.Location = new System.Drawing.Point(156, 341);
            this.layoutControlItemOffline.Name = StringTable.Get(932649865);
            this.layoutControlItemOffline.OptionsTableLayoutItem.ColumnIndex = 3;
            this.layoutControlItemOffline.OptionsTableLayoutItem.RowIndex = 6;
            this.layoutControlItemOffline.Padding = new DevExpress.XtraLayout.Utils.Padding(3, 3, 3, 6);
            this.layoutControlItemOffline.Size = new System.Drawing.Size(80, 32);
            this.layoutControlItemOffline.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemOffline.TextVisible = false;
            // 
            // layoutControlItemConnect
            // 
            this.layoutControlItemConnect.Control = this.simpleButtonConnect;
            this.layoutControlItemConnect.Location = new System.Drawing.Point(76, 341);
            this.layoutControlItemConnect.Name = StringTable.Get(932649909);
            this.layoutControlItemConnect.OptionsTableLayoutItem.ColumnIndex = 2;
            this.layoutControlItemConnect.OptionsTableLayoutItem.RowIndex = 6;
            this.layoutControlItemConnect.Padding = new DevExpress.XtraLayout.Utils.Padding(3, 3, 3, 6);
            this.layoutControlItemConnect.Size = new System.Drawing.Size(80, 32);
            this.layoutControlItemConnect.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemConnect.TextVisible = false;
            // 
            // layoutControlItemConnectionMode
            // 
            this.layoutControlItemConnectionMode.BestFitWeight = 50;
            this.layoutControlItemConnectionMode.Control = this.comboBoxEdit_ConnectionMode;
            this.layoutControlItemConnectionMode.ControlAlignment = System.Drawing.ContentAlignment.TopLeft;
            this.layoutControlItemConnectionMode.CustomizationFormText = StringTable.Get(932649889);
            this.layoutControlItemConnectionMode.Location = new System.Drawing.Point(156, 42);
            this.layoutControlItemConnectionMode.Name = StringTable.Get(932649935);
            this.layoutControlItemConnectionMode.OptionsTableLayoutItem.ColumnIndex = 3;
            this.layoutControlItemConnectionMode.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutControlItemConnectionMode.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 6, 2, 2);
            this.layoutControlItemConnectionMode.Size = new System.Drawing.Size(80, 42);
            this.layoutControlItemConnectionMode.Text = StringTable.Get(932649974);
            this.layoutControlItemConnectionMode.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItemConnectionMode.TextSize = new System.Drawing.Size(70, 13);
            // 
            // layoutControlItemButtonProxy
            // 
            this.layoutControlItemButtonProxy.ContentVertAlignment = DevExpress.Utils.VertAlignment.Bottom;
            this.layoutControlItemButtonProxy.Control = this.simpleButton_Proxy;
            this.layoutControlItemButtonProxy.Location = new System.Drawing.Point(236, 42);
            this.layoutControlItemButtonProxy.Name = StringTable.Get(932649957);
            this.layoutControlItemButtonProxy.OptionsTableLayoutItem.ColumnIndex = 4;
            this.layoutControlItemButtonProxy.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutControlItemButtonProxy.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 6, 18, 4);
            this.layoutControlItemButtonProxy.Size = new System.Drawing.Size(80, 42);
            this.layoutControlItemButtonProxy.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemButtonProxy.TextVisible = false;
            // 
            // panelLeft
            // 
            this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLeft.Location = new System.Drawing.Point(0, 0);
            this.panelLeft.Name = StringTable.Get(932643849);
            this.panelLeft.OptionsView.UseDefaultDragAndDropRendering = false;
            this.panelLeft.OptionsView.UseParentAutoScaleFactor = true;
            this.panelLeft.Root = this.groupLeft;
            this.panelLeft.Size = new System.Drawing.Size(300, 373);
            this.panelLeft.TabIndex = 15;
            this.panelLeft.Text = StringTable.Get(932651459);
            // 
            // groupLeft
            // 
            this.groupLeft.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.groupLeft.GroupBordersVisible = false;
            this.groupLeft.Name = StringTable.Get(932642858);
            this.groupLeft.Size = new System.Drawing.Size(300, 373);
            this.groupLeft.TextVisible = false;
            // 
            // ViewWcfConnection
            // 
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(616, 373);
            this.ControlBox = false;
            this.Controls.Add(this.layoutControl);
            this.Controls.Add(this.panelLeft);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.Get(932649492);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TabText = StringTable.Get(932649532);
            this.Text = StringTable.Get(932649532);
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditAccountType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl)).EndInit();
            this.layoutControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.memoEditMessage.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_UserName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditServerAdress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_ConnectionMode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemServerAdress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemServerIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemPortIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemAccountType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemUserIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemUserName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemPasswordIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemPassword)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemMessage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemOffline)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemConnect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemConnectionMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemButtonProxy)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupLeft)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
