/*
 * A login dialog that collects a server address, port, sign-in type, user name, password and
 * connection mode, and hands them to the presenter. The presenter fills the form through the
 * property setters. UserList, UserName and WindowsUserName only store values in fields, which
 * InitUser later applies; the other accessors reach the controls through InvokeMethode. OK,
 * Offline, or Enter in the address, port, mode, user or password box all run
 * OK_Button_Click(bool). That method checks the port, locks the buttons and calls
 * Presenter.ViewAskConnectServer, and the presenter answers through SetConnectionStatus. Proxy
 * settings go through ProxyManager on each connect attempt and in the settings dialog.
 */
using Atom.Core.Proxy;
using Atom.Mvp.Form.Lib.ProxyForm;
using Atom.Mvp.Form.Themes;
using DevExpress.Utils.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Lib.ServerConnectionForm
{
    /// <summary>
    /// The form raises no connect logic of its own: every request it makes goes out through the
    /// Presenter member calls ViewAskConnectServer, ViewAskRemoveServerAddress and
    /// ViewAskRemoveUser.
    /// </summary>
    public class ViewServerConnection : ServerConnectionFormDesign, IViewServerConnection
    {
        /// <summary>
        /// userList, userName and userWindowsName are buffers shared between the write-only setters
        /// and InitUser. Setting them changes nothing on screen until InitUser runs again.
        /// </summary>
        private List<string> userList;
        private string userName;
        private string userWindowsName;
        private IContainer components = null;
        private ComboBoxEdit editionServerAdress;
        private ComboBoxEdit editionUser;
        private TextEdit editionPassword;
        private SimpleButton buttonOK;
        private SimpleButton buttonCancel;
        private MemoEdit memoEditMessage;
        private SpinEdit editionPort;
        private ComboBoxEdit editionConnectionMode;
        private SimpleButton buttonOffline;
        private LayoutControl formLayoutConnection;
        private LayoutControlGroup layoutGroup;
        private LabelControl labelControl4;
        private LabelControl labelControl2;
        private LabelControl labelControl1;
        private LayoutControlItem layoutItemRoot;
        private LayoutControlItem layoutItemIPAdress;
        private LayoutControlItem layoutItemPort;
        private LayoutControlItem layoutItemUser;
        private LayoutControlItem layoutItemProxy;
        private LabelControl labelControl5;
        private LayoutControlItem layoutItemOffline;
        private LayoutControlItem layoutItemConnModeLogo;
        private LayoutControlItem layoutItemUserLogo;
        private LayoutControlItem layoutItemServerLogo;
        private LayoutControlItem layoutItemQuit;
        private LayoutControlItem layoutItemConnection;
        /// <summary>
        /// panelLeft is docked left at 300 pixels and gets no layout items here. It is protected so
        /// that derived forms can fill it.
        /// </summary>
        protected LayoutControl panelLeft;
        protected LayoutControlGroup groupLeft;
        private LayoutControlItem layoutItemServerImage;
        private ComboBoxEdit comboBoxAuth;
        private LayoutControlItem layoutItemAuth;
        private LayoutControlItem layoutItemAuthComboBox;
        /// <summary>
        /// This button is wired to SetProxy. comboBoxAuth_SelectedIndexChanged shows it only while
        /// database sign-in is chosen.
        /// </summary>
        private SimpleButton editConnectionSetting;
        private LayoutControlItem layoutItemEditConnectionSetting;

        public ViewServerConnection()
        {
            // InitializeComponent must run first, because every accessor below touches controls it
            // creates. After it, the auth and mode boxes have items but no selection, so InitUser
            // has not run yet.
            InitializeComponent();
        }

        /// <summary>
        /// This replaces the whole drop-down, not just appending to it. A null list throws at
        /// ToArray inside the delegate, and an empty list leaves the drop-down empty while keeping
        /// the typed text.
        /// </summary>
        public List<string> ServerAdressList
        {
            set
            {
                InvokeMethode(delegate
                {
                    // BeginUpdate and EndUpdate bracket the clear and refill, so the box handles
                    // the change as one batch rather than item by item.
                    editionServerAdress.Properties.Items.BeginUpdate();
                    editionServerAdress.Properties.Items.Clear();
                    editionServerAdress.Properties.Items.AddRange(value.ToArray());
                    editionServerAdress.Properties.Items.EndUpdate();
                });
            }
        }

        /// <summary>
        /// Sets the user list shown in the comboedit.
        /// </summary>
        public List<string> UserList
        {
            set
            {
                // The list is only stored here. It reaches the drop-down the next time InitUser
                // runs with database sign-in.
                userList = value;
            }
        }
        /// <summary>
        /// InitializeComponent seeds this box with the Online and Offline resource strings. This
        /// setter replaces those two items with whatever the presenter passes.
        /// </summary>
        public IEnumerable<string> ConnectionModeList
        {
            set
            {
                InvokeMethode(delegate
                {
                    editionConnectionMode.Properties.Items.BeginUpdate();
                    editionConnectionMode.Properties.Items.Clear();
                    editionConnectionMode.Properties.Items.AddRange(value);
                    editionConnectionMode.Properties.Items.EndUpdate();
                });
            }
        }
        /// <summary>
        /// The box is editable, so the setter can put in an address that is not in the drop-down.
        /// The getter returns whatever text is shown, typed or picked.
        /// </summary>
        public string ServerAdress
        {
            get
            {
                // The getter writes into a captured local, so the value read inside InvokeMethode
                // is what gets returned.
                var ret = String.Empty;
                InvokeMethode(delegate { ret = editionServerAdress.Text; });
                return ret;
            }

            set
            {
                InvokeMethode(delegate { editionServerAdress.Text = value; });
            }
        }
        /// <summary>
        /// The spin edit's MaxValue is 65435. The getter reads Value, while the setter goes through
        /// Text.
        /// </summary>
        public int ServerPort
        {
            get
            {
                var ret = 0;
                // Value is a decimal, and the spin edit allows no fractions, so the cast loses
                // nothing. The setter writes Text, which the edit parses into Value.
                InvokeMethode(new MethodInvoker(delegate { ret = (int)editionPort.Value; }));
                return ret;
            }

            set
            {
                InvokeMethode(delegate { editionPort.Text = value.ToString(); });
            }
        }
        /// <summary>
        /// Gets and sets the user name popuped in the login window.
        /// </summary>
        public string UserName
        {
            // Unlike the setter, the getter reads the live box. Under Windows sign-in this returns
            // the Windows name that InitUser put there, not the stored userName.
            get
            {
                var ret = String.Empty;
                InvokeMethode(delegate
                {
                    ret = editionUser.Text;
                });
                return ret;
            }

            set
            {
                // The name is only stored here. It is shown when InitUser next runs with database
                // sign-in, or it may be replaced there by text the user typed.
                userName = value;
            }
        }

        public string ConnectionMode
        {
            get
            {
                var ret = String.Empty;
                InvokeMethode(delegate
                {
                    // This is null when no mode is selected, even if text is present. The setter
                    // writes Text, so a value that is not in the list is not reported back by the
                    // getter.
                    ret = (string)editionConnectionMode.SelectedItem;
                });
                return ret;
            }
            set
            {
                InvokeMethode(delegate { editionConnectionMode.Text = value; });
            }
        }

        /// <summary>
        /// With nothing selected, SelectedIndex is -1, so this reads false. Database sign-in is
        /// therefore assumed until an entry is picked or the setter runs.
        /// </summary>
        public bool IsWindowsAuthentication
        {
            get
            {
                var ret = false;
                InvokeMethode(delegate
                {
                    // The auth list is sorted, so index 0 is whichever entry sorts first, not the
                    // first one added. Adding or renaming entries can change which choice counts
                    // as Windows sign-in.
                    ret = comboBoxAuth.SelectedIndex == 0;
                });
                return ret;
            }
            set
            {
                InvokeMethode(delegate
                {
                    // This uses the same index rule as the getter: true selects index 0 and false
                    // selects index 1. Both entries must exist before this is set.
                    comboBoxAuth.SelectedIndex = value ? 0 : 1;
                });
            }
        }

        /// <summary>
        /// This value is stored only. InitUser copies it into the user box when Windows sign-in is
        /// active.
        /// </summary>
        public string WindowsUserName { set { userWindowsName = value; } }

        /// <summary>
        /// One extra extended window style bit is added to the flags from the base class.
        /// CreateParams is read when the window handle is created, so the bit applies from the
        /// start.
        /// </summary>
        protected override CreateParams CreateParams { get { var result = base.CreateParams; result.ExStyle |= 0x2000000; return result; } }

        /// <summary>
        /// Updates the Login window status.
        /// </summary>
        /// <param name="status">If set to true, then the login window is in success mode.</param>
        /// <param name="message">The status message.</param>
        public void SetConnectionStatus(bool status, string message)
        {
            // On success the buttons are left disabled, because the dialog is expected to move on.
            if (status)
            {
                // On success the message turns green with the resource text, and the message
                // argument is ignored.
                memoEditMessage.ForeColor = System.Drawing.Color.Green;
                memoEditMessage.Text = PresUI.Lib.ServerConnectionForm.ServerDataBaseRes.ConnectionSucceed;
            }
            else
            {
                memoEditMessage.ForeColor = System.Drawing.Color.Red;
                memoEditMessage.Text = message;
                // A failed attempt re-enables OK and Cancel, so the user can retry or close.
                buttonOK.Enabled = true;
                buttonCancel.Enabled = true;
            }
        }
        /// <summary>
        /// Sets the login window focus on the password edition.
        /// </summary>
        public void SetFocusOnPassword()
        {
            // Under Windows sign-in, InitUser disables this box, so the focus request has no
            // effect then.
            editionPassword.Focus();
        }
        /// <summary>
        /// Shows the login window.
        /// </summary>
        public void ActivateView()
        {
            // This brings the existing dialog forward. It creates nothing new.
            Activate();
        }

        /// <summary>
        /// Shows or hides the offline button.
        /// </summary>
        /// <param name="value">If set to true, then the item is shown.</param>
        public void DisplayOfflineButton(bool value)
        {
            // This goes through InvokeMethodeAsync, unlike the other members here, so the
            // visibility change may take effect after this call returns.
            this.InvokeMethodeAsync(delegate
            {
                // layoutItemQuit hosts buttonOffline, per InitializeComponent, so this shows or
                // hides the offline button.
                layoutItemQuit.Visibility = value ? LayoutVisibility.Always : LayoutVisibility.Never;
            });
        }
        /// <summary>
        /// The memo colors are set after the base call, so they override whatever the base theme
        /// gives this memo. SetConnectionStatus and OK_Button_Click later replace ForeColor with
        /// green, red or black.
        /// </summary>
        protected override void SetThemeVS2015Light()
        {
            base.SetThemeVS2015Light();
            memoEditMessage.BackColor = ColorVS2015Light.Light;
            memoEditMessage.ForeColor = ColorVS2015Light.Dark;
        }

        /// <summary>
        /// Manages the event 'OK button pressed'.
        /// </summary>
        /// <param name="sender">The OK button.</param>
        /// <param name="e">The event parameters.</param>
        void OK_Button_Click(object sender, EventArgs e)
        {
            // The click handler and the key handlers all funnel into the bool overload. The
            // overloads differ only in their parameter types.
            OK_Button_Click(false);
        }

        /// <summary>
        /// Manages the key down events on the edition password.
        /// </summary>
        /// <param name="sender">The edition password.</param>
        /// <param name="e">The key event parameters.</param>
        void OK_Button_Click(object sender, KeyEventArgs e)
        {
            // The designer wires this overload to the password box's KeyDown. Keys other than
            // Enter are ignored.
            if (e.KeyCode == Keys.Enter)
                OK_Button_Click(false);
        }

        /// <summary>
        /// Manages the event 'OK button pressed'.
        /// </summary>
        /// <param name="offline">If set to true, then the connection mode is offline.</param>
        void OK_Button_Click(bool offline)
        {
            // An empty port box blocks the request before any button is disabled, so the user can
            // correct it and try again. Otherwise the port Value is a whole number from 0 to
            // 65435.
            if (String.IsNullOrEmpty(editionPort.Text))
            {
                memoEditMessage.ForeColor = System.Drawing.Color.Red;
                memoEditMessage.Text = PresUI.Lib.ServerConnectionForm.ServerDataBaseRes.InvalidPort;
                return;
            }

            // Black replaces any red or green left from an earlier attempt, and the connecting
            // text replaces the old message.
            memoEditMessage.ForeColor = System.Drawing.Color.Black;
            memoEditMessage.Text = PresUI.Lib.ServerConnectionForm.ServerDataBaseRes.Connection;

            // Both buttons stay disabled while the presenter works, which stops a second request
            // from being sent. Only a failed status in SetConnectionStatus enables them again.
            buttonOK.Enabled = false;
            buttonCancel.Enabled = false;

            // The proxy settings are read fresh from ProxyManager on every attempt, so an edit
            // made through SetProxy applies to the next connect.
            this.Presenter.ViewAskConnectServer(
                editionServerAdress.Text,
                (int)editionPort.Value,
                comboBoxAuth.Text,
                editionUser.Text,
                editionPassword.Text,
                IsWindowsAuthentication,
                offline,
                ProxyManager.LoadProxySetting()
                );
        }

        /// <summary>
        /// Manages the event 'Cancel button pressed'.
        /// </summary>
        /// <param name="sender">The cancel button.</param>
        /// <param name="e">The event parameters.</param>
        void Cancel_Button_Click(object sender, EventArgs e)
        {
            // Cancel is disabled while a request is pending, so this click path cannot close the
            // form mid-attempt.
            Close();
        }

        /// <summary>
        /// Manages the key down events on the edition server address.
        /// </summary>
        /// <param name="sender">The edition server address.</param>
        /// <param name="e">The key event parameters.</param>
        void Cancel_Button_Click(object sender, KeyEventArgs e)
        {
            // SelectedIndex is -1 when the text was typed rather than picked from the list. In
            // that case Delete does nothing, and Enter still connects.
            int index = editionServerAdress.SelectedIndex;

            // For example, with items "a" and "b" and "b" picked, index is 1, and "b" is removed
            // locally and then reported to the presenter.
            if (e.KeyCode == Keys.Delete && index >= 0)
            {
                string adress = (string)editionServerAdress.SelectedItem;
                // The entry is removed from the box first and then the presenter is told to forget
                // it. The selected item is read before removal, because RemoveAt clears the
                // selection.
                editionServerAdress.Properties.Items.RemoveAt(index);
                this.Presenter.ViewAskRemoveServerAddress(adress);
            }
            else if (e.KeyCode == Keys.Enter)
                OK_Button_Click(false);
        }

        /// <summary>
        /// Manages the key down events on the edition user.
        /// </summary>
        /// <param name="sender">The edition user.</param>
        /// <param name="e">The key event parameters.</param>
        void User_KeyDown(object sender, KeyEventArgs e)
        {
            // This follows the same rule as the address box: Delete acts only on an item picked
            // from the list. Under Windows sign-in the box is disabled and gets no keys.
            int index = editionUser.SelectedIndex;

            if (e.KeyCode == Keys.Delete && index >= 0)
            {
                string user = (string)editionUser.SelectedItem;
                // As with addresses, the user name is read before it is removed, and the presenter
                // is asked to forget it.
                editionUser.Properties.Items.RemoveAt(index);
                this.Presenter.ViewAskRemoveUser(user);
            }
            else if (e.KeyCode == Keys.Enter)
                OK_Button_Click(false);
        }
        /// <summary>
        /// Manages the selection change of the connection mode.
        /// </summary>
        /// <param name="sender">The edition connection mode.</param>
        /// <param name="e">The event parameters.</param>
        void editionUser_EditValueChanged(object sender, EventArgs e)
        {
            // The designer wires this to the connection mode's selection change, not to the user
            // box. Each mode change rebuilds the user box.
            InitUser();
        }
        /// <summary>
        /// The user box is rebuilt from the stored fields and the current auth choice. For example,
        /// if the box shows "admin" and the Windows name is "W", switching to Windows sign-in
        /// stores "admin" in userName and shows "W". The next database run shows "admin" again,
        /// with userList in the drop-down.
        /// </summary>
        private void InitUser()
        {
            InvokeMethode(new MethodInvoker(() =>
            {
                editionUser.Properties.Items.BeginUpdate();
                // The items are cleared on every call, so the drop-down only ever holds the
                // current UserList and never duplicates it.
                editionUser.Properties.Items.Clear();

                // The user box and the password box are locked for Windows sign-in. Only a
                // database sign-in takes a typed name and password.
                editionUser.Enabled = !IsWindowsAuthentication;
                if (IsWindowsAuthentication)
                {
                    // This keeps a name the user typed before switching to Windows sign-in, so
                    // switching back restores it. An empty box or one already holding the Windows
                    // name leaves the remembered name unchanged.
                    if (!String.IsNullOrEmpty(editionUser.Text) && editionUser.Text != userWindowsName)
                    {
                        userName = editionUser.Text;
                    }
                    // If WindowsUserName was never set, userWindowsName is null and the box shows
                    // empty.
                    editionUser.Text = userWindowsName;
                }
                else
                {
                    // For database sign-in, the remembered name and the latest UserList are shown
                    // again. A null list leaves the drop-down empty.
                    editionUser.Text = userName;
                    if (userList != null)
                        editionUser.Properties.Items.AddRange(userList.ToArray());
                }
                editionUser.Properties.Items.EndUpdate();
                // Only the enabled state changes here; any password already typed stays in the
                // box.
                editionPassword.Enabled = !IsWindowsAuthentication;
            }));
        }

        /// <summary>
        /// Manages the event 'OK button pressed in mode offline'.
        /// </summary>
        /// <param name="sender">The offline button.</param>
        /// <param name="e">The event parameters.</param>
        void Offline_Button_Click(object sender, EventArgs e)
        {
            // The offline path goes through the same port check. An empty port box therefore
            // blocks offline use too.
            OK_Button_Click(true);
        }

        /// <summary>
        /// Manages the key down events on the edition connection mode.
        /// </summary>
        /// <param name="sender">The edition connection mode.</param>
        /// <param name="e">The event parameters.</param>
        void Password_KeyDown(object sender, KeyEventArgs e)
        {
            // The designer wires this to the connection mode box's KeyDown, not the password box,
            // so Enter there starts a connection.
            if (e.KeyCode == Keys.Enter)
                OK_Button_Click(false);
        }

        /// <summary>
        /// Manages the key down events on the edition port.
        /// </summary>
        /// <param name="sender">The edition port.</param>
        /// <param name="e">The event parameters.</param>
        void Port_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the port box connects with whatever Value the spin edit holds at that
            // moment.
            if (e.KeyCode == Keys.Enter)
                OK_Button_Click(false);
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on explicit disposal. The base class then
            // releases the form and its controls.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// This handler is wired to EditValueChanged and matches on the shown text, not the index.
        /// It does not call InitUser, so changing only the auth choice leaves the user and password
        /// boxes as they were until the connection mode changes.
        /// </summary>
        void comboBoxAuth_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The comparison ignores case. With database sign-in, the auth box shrinks to one
            // column to make room for the settings button. Otherwise it spans two columns and the
            // button is hidden.
            if (string.Equals(comboBoxAuth.Text, PresUI.Lib.ServerConnectionForm.ServerDataBaseRes.SqlAuth, StringComparison.InvariantCultureIgnoreCase))
            {
                layoutItemAuthComboBox.OptionsTableLayoutItem.ColumnSpan = 1;
                layoutItemEditConnectionSetting.Visibility = LayoutVisibility.Always;
            }
            else
            {
                layoutItemAuthComboBox.OptionsTableLayoutItem.ColumnSpan = 2;
                layoutItemEditConnectionSetting.Visibility = LayoutVisibility.Never;
            }

        }

        /// <summary>
        /// Saved settings change only when the dialog closes with OK. Cancel leaves the stored
        /// proxy settings as they were.
        /// </summary>
        void SetProxy(object sender, EventArgs e)
        {
            // The using block disposes the proxy dialog once it closes, whatever its result.
            using (Proxy proxyForm = new Proxy())
            {
                // The loaded config is edited in place and written back only on OK. The next
                // OK_Button_Click loads it again.
                var config = ProxyManager.LoadProxySetting();
                proxyForm.ProxyString = config.ProxyString;
                proxyForm.ProxyEnable = config.ProxyEnable;
                if (proxyForm.ShowDialog() == DialogResult.OK)
                {
                    config.ProxyString = proxyForm.ProxyString;
                    config.ProxyEnable = proxyForm.ProxyEnable;
                    ProxyManager.WriteProxySetting(config);
                }
            }
        }

        /// <summary>
        /// This builds a table of 5 columns (36 px, the remaining width, then 80 px three times)
        /// and 7 rows (42 px five times, the remaining height, then 32 px). Several layout item
        /// names do not match what they host. layoutItemAuth holds the address box,
        /// layoutItemIPAdress the port, and layoutItemPort the mode box. layoutItemProxy holds the
        /// user box, layoutItemConnModeLogo the password, and layoutItemUserLogo the message memo.
        /// layoutItemRoot, layoutItemQuit and layoutItemServerImage hold OK, Offline and Cancel.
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
            this.editionConnectionMode = new DevExpress.XtraEditors.ComboBoxEdit();
            this.formLayoutConnection = new DevExpress.XtraLayout.LayoutControl();
            this.editConnectionSetting = new DevExpress.XtraEditors.SimpleButton();
            this.buttonOK = new DevExpress.XtraEditors.SimpleButton();
            this.buttonOffline = new DevExpress.XtraEditors.SimpleButton();
            this.memoEditMessage = new DevExpress.XtraEditors.MemoEdit();
            this.buttonCancel = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.editionPassword = new DevExpress.XtraEditors.TextEdit();
            this.editionUser = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.editionPort = new DevExpress.XtraEditors.SpinEdit();
            this.editionServerAdress = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBoxAuth = new DevExpress.XtraEditors.ComboBoxEdit();
            this.layoutGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutItemAuth = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemConnection = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemServerLogo = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemIPAdress = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemPort = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemUser = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemProxy = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemOffline = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemConnModeLogo = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemUserLogo = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemServerImage = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemQuit = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemRoot = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemAuthComboBox = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemEditConnectionSetting = new DevExpress.XtraLayout.LayoutControlItem();
            this.panelLeft = new DevExpress.XtraLayout.LayoutControl();
            this.groupLeft = new DevExpress.XtraLayout.LayoutControlGroup();
            ((System.ComponentModel.ISupportInitialize)(this.editionConnectionMode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.formLayoutConnection)).BeginInit();
            this.formLayoutConnection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditMessage.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editionPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editionUser.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editionPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editionServerAdress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxAuth.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemAuth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemConnection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemServerLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemIPAdress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemProxy)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemOffline)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemConnModeLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemUserLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemServerImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemQuit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemAuthComboBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemEditConnectionSetting)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupLeft)).BeginInit();
            this.SuspendLayout();
            // 
            // editionConnectionMode
            // 
            this.editionConnectionMode.Location = new System.Drawing.Point(38, 102);
            this.editionConnectionMode.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.editionConnectionMode.Name = "editionConnectionMode";
            this.editionConnectionMode.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.editionConnectionMode.Properties.Appearance.Options.UseFont = true;
            this.editionConnectionMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.editionConnectionMode.Properties.Items.AddRange(new object[] {
            PresUI.Lib.ServerConnectionForm.ServerDataBaseRes.Online,
            PresUI.Lib.ServerConnectionForm.ServerDataBaseRes.Offline});
            this.editionConnectionMode.Size = new System.Drawing.Size(272, 20);
            this.editionConnectionMode.StyleController = this.formLayoutConnection;
            this.editionConnectionMode.TabIndex = 16;
            this.editionConnectionMode.SelectedIndexChanged += new System.EventHandler(this.editionUser_EditValueChanged);
            this.editionConnectionMode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Password_KeyDown);
            // 
            // formLayoutConnection
            // 
            this.formLayoutConnection.AutoScroll = false;
            this.formLayoutConnection.Controls.Add(this.editConnectionSetting);
            this.formLayoutConnection.Controls.Add(this.buttonOK);
            this.formLayoutConnection.Controls.Add(this.buttonOffline);
            this.formLayoutConnection.Controls.Add(this.memoEditMessage);
            this.formLayoutConnection.Controls.Add(this.buttonCancel);
            this.formLayoutConnection.Controls.Add(this.labelControl5);
            this.formLayoutConnection.Controls.Add(this.labelControl4);
            this.formLayoutConnection.Controls.Add(this.editionConnectionMode);
            this.formLayoutConnection.Controls.Add(this.editionPassword);
            this.formLayoutConnection.Controls.Add(this.editionUser);
            this.formLayoutConnection.Controls.Add(this.labelControl2);
            this.formLayoutConnection.Controls.Add(this.labelControl1);
            this.formLayoutConnection.Controls.Add(this.editionPort);
            this.formLayoutConnection.Controls.Add(this.editionServerAdress);
            this.formLayoutConnection.Controls.Add(this.comboBoxAuth);
            this.formLayoutConnection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.formLayoutConnection.Location = new System.Drawing.Point(300, 0);
            this.formLayoutConnection.Name = "formLayoutConnection";
            this.formLayoutConnection.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(540, 64, 650, 400);
            this.formLayoutConnection.OptionsView.UseDefaultDragAndDropRendering = false;
            this.formLayoutConnection.OptionsView.UseParentAutoScaleFactor = true;
            this.formLayoutConnection.Root = this.layoutGroup;
            this.formLayoutConnection.Size = new System.Drawing.Size(316, 373);
            this.formLayoutConnection.TabIndex = 14;
            // 
            // editConnectionSetting
            // 
            this.editConnectionSetting.Location = new System.Drawing.Point(238, 60);
            this.editConnectionSetting.Name = "editConnectionSetting";
            this.editConnectionSetting.Size = new System.Drawing.Size(72, 20);
            this.editConnectionSetting.StyleController = this.formLayoutConnection;
            this.editConnectionSetting.TabIndex = 19;
            this.editConnectionSetting.Text = "SQL配置";
            this.editConnectionSetting.ToolTip = "数据库连接参数设置";
            this.editConnectionSetting.Click += new System.EventHandler(this.SetProxy);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.buttonOK.Location = new System.Drawing.Point(79, 344);
            this.buttonOK.Margin = new System.Windows.Forms.Padding(4);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(74, 22);
            this.buttonOK.StyleController = this.formLayoutConnection;
            this.buttonOK.TabIndex = 7;
            this.buttonOK.Text = "连接";
            this.buttonOK.Click += new System.EventHandler(this.OK_Button_Click);
            // 
            // buttonOffline
            // 
            this.buttonOffline.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.buttonOffline.Location = new System.Drawing.Point(159, 344);
            this.buttonOffline.Margin = new System.Windows.Forms.Padding(4);
            this.buttonOffline.Name = "buttonOffline";
            this.buttonOffline.Size = new System.Drawing.Size(74, 22);
            this.buttonOffline.StyleController = this.formLayoutConnection;
            this.buttonOffline.TabIndex = 9;
            this.buttonOffline.Text = "脱机使用";
            this.buttonOffline.Click += new System.EventHandler(this.Offline_Button_Click);
            // 
            // memoEditMessage
            // 
            this.memoEditMessage.Location = new System.Drawing.Point(38, 212);
            this.memoEditMessage.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.memoEditMessage.Name = "memoEditMessage";
            this.memoEditMessage.Properties.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.memoEditMessage.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.memoEditMessage.Properties.Appearance.Options.UseBackColor = true;
            this.memoEditMessage.Properties.Appearance.Options.UseFont = true;
            this.memoEditMessage.Properties.ReadOnly = true;
            this.memoEditMessage.Size = new System.Drawing.Size(272, 127);
            this.memoEditMessage.StyleController = this.formLayoutConnection;
            this.memoEditMessage.TabIndex = 9;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.buttonCancel.Location = new System.Drawing.Point(239, 344);
            this.buttonCancel.Margin = new System.Windows.Forms.Padding(4, 4, 6, 6);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(71, 22);
            this.buttonCancel.StyleController = this.formLayoutConnection;
            this.buttonCancel.TabIndex = 8;
            this.buttonCancel.Text = "取消";
            this.buttonCancel.Click += new System.EventHandler(this.Cancel_Button_Click);
            // 
            // labelControl5
            // 
            this.labelControl5.Appearance.Image = global::Atom.Mvp.Form.Lib.Efc.Resources.IImg.serverMessage;
            this.labelControl5.Appearance.Options.UseImage = true;
            this.labelControl5.Location = new System.Drawing.Point(2, 170);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(32, 32);
            this.labelControl5.StyleController = this.formLayoutConnection;
            this.labelControl5.TabIndex = 18;
            // 
            // labelControl4
            // 
            this.labelControl4.Appearance.Image = global::Atom.Mvp.Form.Lib.Efc.Resources.IImg.user;
            this.labelControl4.Appearance.Options.UseImage = true;
            this.labelControl4.Location = new System.Drawing.Point(2, 128);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(32, 32);
            this.labelControl4.StyleController = this.formLayoutConnection;
            this.labelControl4.TabIndex = 17;
            // 
            // editionPassword
            // 
            this.editionPassword.Location = new System.Drawing.Point(38, 186);
            this.editionPassword.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.editionPassword.Name = "editionPassword";
            this.editionPassword.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.editionPassword.Properties.Appearance.Options.UseFont = true;
            this.editionPassword.Properties.PasswordChar = '*';
            this.editionPassword.Size = new System.Drawing.Size(272, 20);
            this.editionPassword.StyleController = this.formLayoutConnection;
            this.editionPassword.TabIndex = 6;
            this.editionPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OK_Button_Click);
            // 
            // editionUser
            // 
            this.editionUser.Location = new System.Drawing.Point(38, 144);
            this.editionUser.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.editionUser.Name = "editionUser";
            this.editionUser.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.editionUser.Properties.Appearance.Options.UseFont = true;
            this.editionUser.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.editionUser.Size = new System.Drawing.Size(272, 20);
            this.editionUser.StyleController = this.formLayoutConnection;
            this.editionUser.TabIndex = 4;
            this.editionUser.ToolTip = "输入后按回车确定";
            this.editionUser.KeyDown += new System.Windows.Forms.KeyEventHandler(this.User_KeyDown);
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.Image = global::Atom.Mvp.Form.Lib.Efc.Resources.IImg.connectMode;
            this.labelControl2.Appearance.Options.UseImage = true;
            this.labelControl2.Location = new System.Drawing.Point(2, 44);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(32, 32);
            this.labelControl2.StyleController = this.formLayoutConnection;
            this.labelControl2.TabIndex = 12;
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Image = global::Atom.Mvp.Form.Lib.Efc.Resources.IImg.server;
            this.labelControl1.Appearance.Options.UseImage = true;
            this.labelControl1.Location = new System.Drawing.Point(2, 2);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(32, 32);
            this.labelControl1.StyleController = this.formLayoutConnection;
            this.labelControl1.TabIndex = 11;
            // 
            // editionPort
            // 
            this.editionPort.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.editionPort.Location = new System.Drawing.Point(38, 60);
            this.editionPort.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.editionPort.Name = "editionPort";
            this.editionPort.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.editionPort.Properties.Appearance.Options.UseFont = true;
            this.editionPort.Properties.Appearance.Options.UseTextOptions = true;
            this.editionPort.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.editionPort.Properties.IsFloatValue = false;
            this.editionPort.Properties.Mask.EditMask = "N00";
            this.editionPort.Properties.MaxValue = new decimal(new int[] {
            65435,
            0,
            0,
            0});
            this.editionPort.Size = new System.Drawing.Size(112, 20);
            this.editionPort.StyleController = this.formLayoutConnection;
            this.editionPort.TabIndex = 3;
            this.editionPort.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Port_KeyDown);
            // 
            // editionServerAdress
            // 
            this.editionServerAdress.Location = new System.Drawing.Point(38, 18);
            this.editionServerAdress.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.editionServerAdress.Name = "editionServerAdress";
            this.editionServerAdress.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.editionServerAdress.Properties.Appearance.Options.UseFont = true;
            this.editionServerAdress.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.editionServerAdress.Size = new System.Drawing.Size(272, 20);
            this.editionServerAdress.StyleController = this.formLayoutConnection;
            this.editionServerAdress.TabIndex = 2;
            this.editionServerAdress.ToolTip = "输入后按回车确定";
            this.editionServerAdress.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Cancel_Button_Click);
            // 
            // comboBoxAuth
            // 
            this.comboBoxAuth.Location = new System.Drawing.Point(158, 60);
            this.comboBoxAuth.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.comboBoxAuth.Name = "comboBoxAuth";
            this.comboBoxAuth.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxAuth.Properties.Appearance.Options.UseFont = true;
            this.comboBoxAuth.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxAuth.Properties.Items.AddRange(new object[] {
            PresUI.Lib.ServerConnectionForm.ServerDataBaseRes.WindowsAuth,
            PresUI.Lib.ServerConnectionForm.ServerDataBaseRes.SqlAuth});
            this.comboBoxAuth.Properties.Sorted = true;
            this.comboBoxAuth.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.comboBoxAuth.Size = new System.Drawing.Size(72, 20);
            this.comboBoxAuth.StyleController = this.formLayoutConnection;
            this.comboBoxAuth.TabIndex = 2;
            this.comboBoxAuth.ToolTip = "身份验证类型";
            this.comboBoxAuth.EditValueChanged += new System.EventHandler(this.comboBoxAuth_SelectedIndexChanged);
            // 
            // layoutGroup
            // 
            this.layoutGroup.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutGroup.GroupBordersVisible = false;
            this.layoutGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutItemAuth,
            this.layoutItemConnection,
            this.layoutItemServerLogo,
            this.layoutItemIPAdress,
            this.layoutItemPort,
            this.layoutItemUser,
            this.layoutItemProxy,
            this.layoutItemOffline,
            this.layoutItemConnModeLogo,
            this.layoutItemUserLogo,
            this.layoutItemServerImage,
            this.layoutItemQuit,
            this.layoutItemRoot,
            this.layoutItemAuthComboBox,
            this.layoutItemEditConnectionSetting});
            this.layoutGroup.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            this.layoutGroup.Name = "Root";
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
            this.layoutGroup.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new DevExpress.XtraLayout.ColumnDefinition[] {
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
            this.layoutGroup.OptionsTableLayoutGroup.RowDefinitions.AddRange(new DevExpress.XtraLayout.RowDefinition[] {
            rowDefinition1,
            rowDefinition2,
            rowDefinition3,
            rowDefinition4,
            rowDefinition5,
            rowDefinition6,
            rowDefinition7});
            this.layoutGroup.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutGroup.Size = new System.Drawing.Size(316, 373);
            this.layoutGroup.TextVisible = false;
            // 
            // layoutItemAuth
            // 
            this.layoutItemAuth.Control = this.editionServerAdress;
            this.layoutItemAuth.Location = new System.Drawing.Point(36, 0);
            this.layoutItemAuth.Name = "layoutItemAuth";
            this.layoutItemAuth.OptionsTableLayoutItem.ColumnIndex = 1;
            this.layoutItemAuth.OptionsTableLayoutItem.ColumnSpan = 4;
            this.layoutItemAuth.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 6, 2, 2);
            this.layoutItemAuth.Size = new System.Drawing.Size(280, 42);
            this.layoutItemAuth.Text = PresUI.Lib.ServerConnectionForm.ServerDataBaseRes.AuthType;
            this.layoutItemAuth.TextLocation = DevExpress.Utils.Locations.Left;
            this.layoutItemAuth.TextSize = new System.Drawing.Size(70, 13);
            // 
            // layoutItemConnection
            // 
            this.layoutItemConnection.Control = this.labelControl1;
            this.layoutItemConnection.Location = new System.Drawing.Point(0, 0);
            this.layoutItemConnection.Name = "layoutItemServer";
            this.layoutItemConnection.Size = new System.Drawing.Size(36, 42);
            this.layoutItemConnection.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemConnection.TextVisible = false;
            // 
            // layoutItemServerLogo
            // 
            this.layoutItemServerLogo.Control = this.labelControl2;
            this.layoutItemServerLogo.Location = new System.Drawing.Point(0, 42);
            this.layoutItemServerLogo.Name = "layoutItemServerLogo";
            this.layoutItemServerLogo.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutItemServerLogo.Size = new System.Drawing.Size(36, 42);
            this.layoutItemServerLogo.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemServerLogo.TextVisible = false;
            // 
            // layoutItemIPAdress
            // 
            this.layoutItemIPAdress.Control = this.editionPort;
            this.layoutItemIPAdress.Location = new System.Drawing.Point(36, 42);
            this.layoutItemIPAdress.MinSize = new System.Drawing.Size(78, 40);
            this.layoutItemIPAdress.Name = "layoutItemIPAdress";
            this.layoutItemIPAdress.OptionsTableLayoutItem.ColumnIndex = 1;
            this.layoutItemIPAdress.OptionsTableLayoutItem.ColumnSpan = 2;
            this.layoutItemIPAdress.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutItemIPAdress.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 6, 2, 2);
            this.layoutItemIPAdress.Size = new System.Drawing.Size(120, 42);
            this.layoutItemIPAdress.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
            this.layoutItemIPAdress.Text = PresUI.Lib.ServerConnectionForm.ServerDataBaseRes.Port;
            this.layoutItemIPAdress.TextLocation = DevExpress.Utils.Locations.Left;
            this.layoutItemIPAdress.TextSize = new System.Drawing.Size(70, 13);
            // 
            // layoutItemPort
            // 
            this.layoutItemPort.Control = this.editionConnectionMode;
            this.layoutItemPort.Location = new System.Drawing.Point(36, 84);
            this.layoutItemPort.Name = "layoutItemPort";
            this.layoutItemPort.OptionsTableLayoutItem.ColumnIndex = 1;
            this.layoutItemPort.OptionsTableLayoutItem.ColumnSpan = 4;
            this.layoutItemPort.OptionsTableLayoutItem.RowIndex = 2;
            this.layoutItemPort.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 6, 2, 2);
            this.layoutItemPort.Size = new System.Drawing.Size(280, 42);
            this.layoutItemPort.Text = PresUI.Lib.ServerConnectionForm.ServerDataBaseRes.ConnectionMode;
            this.layoutItemPort.TextLocation = DevExpress.Utils.Locations.Left;
            this.layoutItemPort.TextSize = new System.Drawing.Size(70, 13);
            // 
            // layoutItemUser
            // 
            this.layoutItemUser.Control = this.labelControl4;
            this.layoutItemUser.Location = new System.Drawing.Point(0, 126);
            this.layoutItemUser.Name = "layoutItemUser";
            this.layoutItemUser.OptionsTableLayoutItem.RowIndex = 3;
            this.layoutItemUser.Size = new System.Drawing.Size(36, 42);
            this.layoutItemUser.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemUser.TextVisible = false;
            // 
            // layoutItemProxy
            // 
            this.layoutItemProxy.Control = this.editionUser;
            this.layoutItemProxy.Location = new System.Drawing.Point(36, 126);
            this.layoutItemProxy.Name = "layoutItemProxy";
            this.layoutItemProxy.OptionsTableLayoutItem.ColumnIndex = 1;
            this.layoutItemProxy.OptionsTableLayoutItem.ColumnSpan = 4;
            this.layoutItemProxy.OptionsTableLayoutItem.RowIndex = 3;
            this.layoutItemProxy.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 6, 2, 2);
            this.layoutItemProxy.Size = new System.Drawing.Size(280, 42);
            this.layoutItemProxy.Text = PresUI.Lib.ServerConnectionForm.ServerDataBaseRes.User;
            this.layoutItemProxy.TextLocation = DevExpress.Utils.Locations.Left;
            this.layoutItemProxy.TextSize = new System.Drawing.Size(70, 13);
            // 
            // layoutItemOffline
            // 
            this.layoutItemOffline.Control = this.labelControl5;
            this.layoutItemOffline.Location = new System.Drawing.Point(0, 168);
            this.layoutItemOffline.Name = "layoutItemOffline";
            this.layoutItemOffline.OptionsTableLayoutItem.RowIndex = 4;
            this.layoutItemOffline.Size = new System.Drawing.Size(36, 42);
            this.layoutItemOffline.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemOffline.TextVisible = false;
            // 
            // layoutItemConnModeLogo
            // 
            this.layoutItemConnModeLogo.Control = this.editionPassword;
            this.layoutItemConnModeLogo.Location = new System.Drawing.Point(36, 168);
            this.layoutItemConnModeLogo.Name = "layoutItemConnModeLogo";
            this.layoutItemConnModeLogo.OptionsTableLayoutItem.ColumnIndex = 1;
            this.layoutItemConnModeLogo.OptionsTableLayoutItem.ColumnSpan = 4;
            this.layoutItemConnModeLogo.OptionsTableLayoutItem.RowIndex = 4;
            this.layoutItemConnModeLogo.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 6, 2, 2);
            this.layoutItemConnModeLogo.Size = new System.Drawing.Size(280, 42);
            this.layoutItemConnModeLogo.Text = PresUI.Lib.ServerConnectionForm.ServerDataBaseRes.Password;
            this.layoutItemConnModeLogo.TextLocation = DevExpress.Utils.Locations.Left;
            this.layoutItemConnModeLogo.TextSize = new System.Drawing.Size(70, 13);
            // 
            // layoutItemUserLogo
            // 
            this.layoutItemUserLogo.Control = this.memoEditMessage;
            this.layoutItemUserLogo.Location = new System.Drawing.Point(36, 210);
            this.layoutItemUserLogo.Name = "layoutItemMessage";
            this.layoutItemUserLogo.OptionsTableLayoutItem.ColumnIndex = 1;
            this.layoutItemUserLogo.OptionsTableLayoutItem.ColumnSpan = 4;
            this.layoutItemUserLogo.OptionsTableLayoutItem.RowIndex = 5;
            this.layoutItemUserLogo.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 6, 2, 2);
            this.layoutItemUserLogo.Size = new System.Drawing.Size(280, 131);
            this.layoutItemUserLogo.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemUserLogo.TextVisible = false;
            // 
            // layoutItemServerImage
            // 
            this.layoutItemServerImage.Control = this.buttonCancel;
            this.layoutItemServerImage.Location = new System.Drawing.Point(236, 341);
            this.layoutItemServerImage.Name = "layoutItemQuit";
            this.layoutItemServerImage.OptionsTableLayoutItem.ColumnIndex = 4;
            this.layoutItemServerImage.OptionsTableLayoutItem.RowIndex = 6;
            this.layoutItemServerImage.Padding = new DevExpress.XtraLayout.Utils.Padding(3, 6, 3, 6);
            this.layoutItemServerImage.Size = new System.Drawing.Size(80, 32);
            this.layoutItemServerImage.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemServerImage.TextVisible = false;
            // 
            // layoutItemQuit
            // 
            this.layoutItemQuit.Control = this.buttonOffline;
            this.layoutItemQuit.Location = new System.Drawing.Point(156, 341);
            this.layoutItemQuit.Name = "layoutItemConnect";
            this.layoutItemQuit.OptionsTableLayoutItem.ColumnIndex = 3;
            this.layoutItemQuit.OptionsTableLayoutItem.RowIndex = 6;
            this.layoutItemQuit.Padding = new DevExpress.XtraLayout.Utils.Padding(3, 3, 3, 6);
            this.layoutItemQuit.Size = new System.Drawing.Size(80, 32);
            this.layoutItemQuit.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemQuit.TextVisible = false;
            // 
            // layoutItemRoot
            // 
            this.layoutItemRoot.Control = this.buttonOK;
            this.layoutItemRoot.Location = new System.Drawing.Point(76, 341);
            this.layoutItemRoot.Name = "layoutItemOK";
            this.layoutItemRoot.OptionsTableLayoutItem.ColumnIndex = 2;
            this.layoutItemRoot.OptionsTableLayoutItem.RowIndex = 6;
            this.layoutItemRoot.Padding = new DevExpress.XtraLayout.Utils.Padding(3, 3, 3, 6);
            this.layoutItemRoot.Size = new System.Drawing.Size(80, 32);
            this.layoutItemRoot.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemRoot.TextVisible = false;
            // 
            // layoutItemAuthComboBox
            // 
            this.layoutItemAuthComboBox.BestFitWeight = 50;
            this.layoutItemAuthComboBox.Control = this.comboBoxAuth;
            this.layoutItemAuthComboBox.ControlAlignment = System.Drawing.ContentAlignment.TopLeft;
            this.layoutItemAuthComboBox.CustomizationFormText = "连接方式";
            this.layoutItemAuthComboBox.Location = new System.Drawing.Point(156, 42);
            this.layoutItemAuthComboBox.Name = "layoutItemAuthComboBox";
            this.layoutItemAuthComboBox.OptionsTableLayoutItem.ColumnIndex = 3;
            this.layoutItemAuthComboBox.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutItemAuthComboBox.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 6, 2, 2);
            this.layoutItemAuthComboBox.Size = new System.Drawing.Size(80, 42);
            this.layoutItemAuthComboBox.Text = PresUI.Lib.ServerConnectionForm.ServerDataBaseRes.ConnectionMode;
            this.layoutItemAuthComboBox.TextLocation = DevExpress.Utils.Locations.Left;
            this.layoutItemAuthComboBox.TextSize = new System.Drawing.Size(70, 13);
            // 
            // layoutItemEditConnectionSetting
            // 
            this.layoutItemEditConnectionSetting.ContentVertAlignment = DevExpress.Utils.VertAlignment.Bottom;
            this.layoutItemEditConnectionSetting.Control = this.editConnectionSetting;
            this.layoutItemEditConnectionSetting.Location = new System.Drawing.Point(236, 42);
            this.layoutItemEditConnectionSetting.Name = "layoutItemEditConnectionSetting";
            this.layoutItemEditConnectionSetting.OptionsTableLayoutItem.ColumnIndex = 4;
            this.layoutItemEditConnectionSetting.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutItemEditConnectionSetting.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 6, 18, 4);
            this.layoutItemEditConnectionSetting.Size = new System.Drawing.Size(80, 42);
            this.layoutItemEditConnectionSetting.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemEditConnectionSetting.TextVisible = false;
            // 
            // panelLeft
            // 
            this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLeft.Location = new System.Drawing.Point(0, 0);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.OptionsView.UseDefaultDragAndDropRendering = false;
            this.panelLeft.OptionsView.UseParentAutoScaleFactor = true;
            this.panelLeft.Root = this.groupLeft;
            this.panelLeft.Size = new System.Drawing.Size(300, 373);
            this.panelLeft.TabIndex = 15;
            this.panelLeft.Text = "layoutControl1";
            // 
            // groupLeft
            // 
            this.groupLeft.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.groupLeft.GroupBordersVisible = false;
            this.groupLeft.Name = "Root";
            this.groupLeft.Size = new System.Drawing.Size(300, 373);
            this.groupLeft.TextVisible = false;
            // 
            // ViewServerConnection
            // 
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(616, 373);
            this.ControlBox = false;
            this.Controls.Add(this.formLayoutConnection);
            this.Controls.Add(this.panelLeft);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ViewServerConnection";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TabText = PresUI.Lib.ServerConnectionForm.Resource.ConnectionServeur;
            this.Text = PresUI.Lib.ServerConnectionForm.Resource.ConnectionServeur;
            ((System.ComponentModel.ISupportInitialize)(this.editionConnectionMode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.formLayoutConnection)).EndInit();
            this.formLayoutConnection.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.memoEditMessage.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editionPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editionUser.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editionPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editionServerAdress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxAuth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemAuth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemConnection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemServerLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemIPAdress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemProxy)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemOffline)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemConnModeLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemUserLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemServerImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemQuit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemAuthComboBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemEditConnectionSetting)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupLeft)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// These explicit IView events forward to the form's own Load and Shown events, so a
        /// handler added through the interface is the same handler the form raises.
        /// </summary>
        event EventHandler IView.Load
        {
            // Adding or removing through IView changes the form's own Load list directly. No
            // separate invocation list is kept here.
            add { Load += value; }
            remove { Load -= value; }
        }
        event EventHandler IView.Shown
        {
            add { Shown += value; }
            remove { Shown -= value; }
        }
    }
}
