/*
 * Shows one monitored item as a tile: a large button whose colours and icon follow Status, two
 * small arrow buttons, and a right-click popup menu with Remove and a layout combo. User actions
 * are turned into events (RemoveAsked, UpAsked, DownAsked, LoadLayoutAsked,
 * AlarmLayoutLinkChanged) for the owner to act on. Remove, Up, Down and opening the menu do
 * nothing while IsReadOnly is set, but double-click is not checked. The owner supplies the layout
 * list through GetLayoutList, which is read each time the menu opens. ZoomFactor rescales the tile
 * from the size and font captured in the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Atom.Core;
using Atom.Core.EventArguments;
using Atom.Mvp.Form.Controls;
using DevExpress.Utils;
using DevExpress.Utils.Svg;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using LapMonitor.Views.Properties;
using Size = System.Drawing.Size;
using Font = System.Drawing.Font;

namespace LapMonitor.Views.Controls
{
    public partial class SurveillanceControl: UserControl
    {
        private readonly int _initialWidth;
        private readonly int _initialHeight;
        private readonly Font _initialFont;
        /// <summary>
        /// Unique per instance; CbLayout_EditValueChanged only raises its event when ScopeManager
        /// reports no scope for this id, and LoadComboboxLayouts holds a scope for it while it
        /// fills the combo and preselects an item.
        /// </summary>
        private readonly string _guiScopeId = $"guiScope_{Guid.NewGuid()}";
        private StatusType _status;
        private Guid _id;
        private Guid _linkLayoutId;
        private string _linkLayoutDisplayName;
        private bool _isReadOnly;
        /// <summary>
        /// Starts at 1, so setting ZoomFactor to 1 first does nothing and the designer layout stays
        /// as is.
        /// </summary>
        private float _zoomFactor = 1;

        public SurveillanceControl()
        {
            this.InitializeComponent();

            // Always.
            cbLayout.MinWidth = this.GetDpiCorrected(cbLayout.MinWidth);

            // Images.
            btnUp.ImageOptions.Image = SvgFactory.GetImage("ArrowUp", new Size(10, 10), GetType(), this.GetDpiCorrection());
            btnDown.ImageOptions.Image = SvgFactory.GetImage("ArrowDown", new Size(10, 10), GetType(), this.GetDpiCorrection());

            // Widht.
            _initialWidth = Width;
            _initialHeight = Height;
            // Cloned so that replacing btnSurveillance.Font later leaves the base font used for
            // scaling untouched.
            _initialFont = btnSurveillance.Font.Clone() as Font;

            // ComboBox.
            repositoryItemComboBoxLayout.AllowMouseWheel = false;

            // Events.
            popupMenu1.BeforePopup += this.ContextMenuStrip1_Opening;
            cbLayout.EditValueChanged += this.CbLayout_EditValueChanged;
            btRemove.ItemClick += this.BtRemove_ItemClick;
        }

        public event EventHandler RemoveAsked;
        public event EventHandler UpAsked;
        public event EventHandler DownAsked;
        public event EventHandler<EventArgsOneParameter< Guid >> LoadLayoutAsked;
        public event EventHandler<EventArgsTwoParameters< Guid, Guid >> AlarmLayoutLinkChanged;

        #region Properties

        public string GuiScopeId
        {
            get { return _guiScopeId; }
        }

        /// <summary>
        /// Called on every popup opening; the combo stays empty when the result fails the
        /// IsNullOrEmpty check.
        /// </summary>
        public Func< IEnumerable< CoupleGuidText>> GetLayoutList { set; get; }

        public override string Text
        {
            get
            {
                return btnSurveillance.Text;
            }
            set
            {
                btnSurveillance.Text = value;
            }
        }

        /// <summary>
        /// SetStatus runs only on a change, so a control left at the default Unknown keeps its
        /// designer look until another value is set.
        /// </summary>
        public StatusType Status
        {
            get { return _status; }
            set
            {
                if ( _status != value )
                {
                    _status = value;
                    SetStatus( value );
                }
            }
        }

        public Guid Id
        {
            get { return _id; }
            set { _id = value; }
        }
        
        public Guid LinkLayoutId
        {
            get { return _linkLayoutId; }
            // Stores a new Guid rebuilt from the value's bytes, equal to the value given.
            set { _linkLayoutId = new Guid(value.ToByteArray()); }
        }

        public string LinkLayoutDisplayName
        {
            get { return _linkLayoutDisplayName; }
            set { _linkLayoutDisplayName = value; }
        }

        /// <summary>
        /// Only read when an action happens; it does not disable any child control.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set { _isReadOnly = value; }
        }

        /// <summary>
        /// Example at 0.5: tile 105 x 16, btnDown moves to (16, 0) beside btnUp, btnSurveillance
        /// starts at 32 with width 73, font 4.5. At 1.5: tile 315 x 48, btnDown at (0, 16),
        /// btnSurveillance starts at 16 with width 299, font 13.5.
        /// </summary>
        public float ZoomFactor
        {
            get { return _zoomFactor; }
            set
            {
                if ( value != _zoomFactor )
                {
                    _zoomFactor = value;

                    Width = Convert.ToInt32(_initialWidth * _zoomFactor);
                    Height = Convert.ToInt32(_initialHeight * _zoomFactor);
                    
                    if ( _zoomFactor < 1 )
                    {
                        btnDown.Location = new System.Drawing.Point(btnUp.Right, 0);
                    }
    			    else
                    {
                        btnDown.Location = new System.Drawing.Point( 0,  btnUp.Bottom);
                    }
			
                    btnSurveillance.Width = Width - btnDown.Right;
                    btnSurveillance.Left = btnDown.Right;

                    float fontSize = _initialFont.Size * ZoomFactor;
                    if ( fontSize != btnSurveillance.Font.Size )
                    {
                        // The new font takes only family and size from the initial font.
                        btnSurveillance.Font = new Font( _initialFont.FontFamily, fontSize );
                    }

                    SetImageSize();
                }
            }
        }

        public int InitialWidth
        {
            get { return _initialWidth; }
        }

        public int InitialHeight
        {
            get { return _initialHeight; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Called from Dispose(true) before the components container is disposed.
        /// </summary>
        public void ReleaseMemory()
        {
            cbLayout.EditValueChanged -= CbLayout_EditValueChanged;
            
            GetLayoutList = null;

            toolTip2?.RemoveAll();
            toolTip2?.Dispose();
        }

        /// <summary>
        /// Unknown clears the icon, other known values set colours and an icon; any other value
        /// matches no case. The icon is then resized for the current zoom and the control
        /// repainted.
        /// </summary>
        private void SetStatus( StatusType status )
        {
            switch ( status )
            {
                case StatusType.Unknown:
                    btnSurveillance.Appearance.ForeColor = System.Drawing.Color.Black;
                    btnSurveillance.Appearance.BackColor = System.Drawing.Color.LightGray;
                    btnSurveillance.ImageOptions.SvgImage = null;
                    break;
                case StatusType.Ok:
                    btnSurveillance.Appearance.ForeColor = System.Drawing.Color.Black;
                    btnSurveillance.Appearance.BackColor = System.Drawing.Color.LimeGreen;
                    btnSurveillance.ImageOptions.SvgImage = Resources.Empty;
                    break;
                case StatusType.Warning:
                    btnSurveillance.Appearance.ForeColor = System.Drawing.Color.Black;
                    btnSurveillance.Appearance.BackColor = System.Drawing.Color.Orange;
                    btnSurveillance.ImageOptions.SvgImage = Resources.Warning;
                    break;
                case StatusType.Alert:
                    btnSurveillance.Appearance.ForeColor = System.Drawing.Color.White;
                    btnSurveillance.Appearance.BackColor = System.Drawing.Color.LightCoral;
                    btnSurveillance.ImageOptions.SvgImage = Resources.Error;
                    break;
            }

            SetImageSize();
            Invalidate();
        }

        private void BtRemove_ItemClick(object sender, ItemClickEventArgs e)
        {
            if ( !_isReadOnly )
            {
                RemoveAsked?.Invoke(this, EventArgs.Empty);
            }
        }

        private void BtnUp_Click(object sender, System.EventArgs e)
        {
            if ( IsReadOnly == false )
            {
                UpAsked?.Invoke(this, EventArgs.Empty);
            }
        }

        private void BtnDown_Click(object sender, System.EventArgs e)
        {
            if ( IsReadOnly == false )
            {
                DownAsked?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Rebuilt on each show, replacing the placeholder text set in the designer: the title is
        /// the button text and the body holds the status name and the linked layout name in
        /// brackets.
        /// </summary>
        private void ToolTip1_Popup(object sender, PopupEventArgs e)
        {
            toolTip2.ToolTipTitle = btnSurveillance.Text;
            var sb = new StringBuilder();
            sb.AppendLine(Status.ToString());
            sb.AppendLine("[ " + _linkLayoutDisplayName +" ]" );
            toolTip2.SetToolTip( btnSurveillance, sb.ToString() );
        }

        /// <summary>
        /// Read-only cancels the menu; otherwise the combo is refilled before it appears, so the
        /// list is fresh each time.
        /// </summary>
        private void ContextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            if ( _isReadOnly )
            {
                e.Cancel = true;
            }
            else
            {
                this.LoadComboboxLayouts();
            }
        }

        /// <summary>
        /// The item whose Id equals LinkLayoutId becomes the selection; when none matches,
        /// EditValue keeps its previous value. EndUpdate sits in finally so the combo is not left
        /// in update mode if the provider throws.
        /// </summary>
        private void LoadComboboxLayouts()
        {
            try
            {
                using var scope = ScopeManager.Instance.GetScope(GuiScopeId);
                repositoryItemComboBoxLayout.BeginUpdate();
                repositoryItemComboBoxLayout.Items.Clear();
                var displayDevices = GetLayoutList?.Invoke();
                if ( displayDevices.IsNullOrEmpty() == false )
                {
                    foreach ( var couple in displayDevices )
                    {
                        repositoryItemComboBoxLayout.Items.Add(couple);
                        if ( LinkLayoutId == couple.Id )
                        {
                            cbLayout.EditValue = couple;
                        }
                    }
                }
            }
            finally
            {
                repositoryItemComboBoxLayout.EndUpdate();
            }
        }

        /// <summary>
        /// Does not change LinkLayoutId itself; the owner must set it, and the next opening
        /// preselects by that value. After a user choice the event carries (this Id, chosen layout
        /// Id) and the menu closes.
        /// </summary>
        private void CbLayout_EditValueChanged(object sender, EventArgs e)
        {
            if ( ScopeManager.Instance.HasScope(GuiScopeId) == false )
            {
                if ( cbLayout.EditValue is CoupleGuidText { } couple )
                {
                    AlarmLayoutLinkChanged?.Invoke(this, new EventArgsTwoParameters<Guid, Guid>(Id, couple.Id));
                }
                popupMenu1.HidePopup();
            }
        }

        /// <summary>
        /// Sends the stored link, which is Guid.Empty if LinkLayoutId was never set.
        /// </summary>
        private void BtnSurveillance_DoubleClick(object sender, EventArgs e)
        {
            LoadLayoutAsked?.Invoke(this, new EventArgsOneParameter< Guid >(_linkLayoutId));
        }

        private void SetImageSize()
        {
            // Base icon size is 32 pixels; a zoom of 0.75 gives 24 x 24.
            int sizeImage = (int) Math.Round(32 * _zoomFactor);
            btnSurveillance.ImageOptions.SvgImageSize = new Size(sizeImage, sizeImage);
        }

        /// <summary>
        /// Wired to MouseUp; only the right button opens the menu, placed at the cursor in screen
        /// coordinates with a 200 pixel minimum width adjusted for DPI.
        /// </summary>
        private void BtnSurveillance_MouseClick(object sender, MouseEventArgs e)
        {
            if ( e.Button == MouseButtons.Right )
            {
                System.Drawing.Point screenPos = PointToScreen(e.Location);
                popupMenu1.MinWidth = this.GetDpiCorrected(200);
                popupMenu1.ShowPopup(screenPos);
            }
        }

        #endregion Methods
    }
}
