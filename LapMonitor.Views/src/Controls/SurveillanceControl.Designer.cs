using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace LapMonitor.Views.Controls
{
    public partial class SurveillanceControl
    {
        private System.ComponentModel.IContainer components = null;
        private SimpleButton btnUp;
        private SimpleButton btnDown;
        private SimpleButton btnSurveillance;
        private System.Windows.Forms.ToolTip toolTip2;
        private PopupMenu popupMenu1;
        private BarButtonItem btRemove;
        private BarEditItem cbLayout;
        private RepositoryItemComboBox repositoryItemComboBoxLayout;
        private BarManager barManager1;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing"> true si les ressources managées doivent être supprimées ; sinon, false. </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseMemory();
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnSurveillance = new DevExpress.XtraEditors.SimpleButton();
            this.btnDown = new DevExpress.XtraEditors.SimpleButton();
            this.btnUp = new DevExpress.XtraEditors.SimpleButton();
            this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.btRemove = new DevExpress.XtraBars.BarButtonItem();
            this.cbLayout = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemComboBoxLayout = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSurveillance
            // 
            this.btnSurveillance.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSurveillance.Appearance.Options.UseFont = true;
            this.btnSurveillance.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSurveillance.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleRight;
            this.btnSurveillance.Location = new System.Drawing.Point(16, 0);
            this.btnSurveillance.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.UltraFlat;
            this.btnSurveillance.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btnSurveillance.Margin = new System.Windows.Forms.Padding(0);
            this.btnSurveillance.Name = "btnSurveillance";
            this.btnSurveillance.Size = new System.Drawing.Size(194, 32);
            this.btnSurveillance.TabIndex = 4;
            this.toolTip2.SetToolTip(this.btnSurveillance, " ");
            this.btnSurveillance.DoubleClick += new System.EventHandler(this.BtnSurveillance_DoubleClick);
            this.btnSurveillance.MouseUp += new System.Windows.Forms.MouseEventHandler(this.BtnSurveillance_MouseClick);
            // 
            // btnDown
            // 
            this.btnDown.ImageOptions.SvgImageSize = new System.Drawing.Size(10, 10);
            this.btnDown.Location = new System.Drawing.Point(0, 16);
            this.btnDown.Margin = new System.Windows.Forms.Padding(0);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(16, 16);
            this.btnDown.TabIndex = 3;
            this.btnDown.Click += new System.EventHandler(this.BtnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.ImageOptions.SvgImageSize = new System.Drawing.Size(10, 10);
            this.btnUp.Location = new System.Drawing.Point(0, 0);
            this.btnUp.Margin = new System.Windows.Forms.Padding(0);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(16, 16);
            this.btnUp.TabIndex = 3;
            this.btnUp.Click += new System.EventHandler(this.BtnUp_Click);
            // 
            // toolTip2
            // 
            this.toolTip2.Popup += new System.Windows.Forms.PopupEventHandler(this.ToolTip1_Popup);
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btRemove),
            new DevExpress.XtraBars.LinkPersistInfo(this.cbLayout)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // btRemove
            // 
            this.btRemove.Caption = "Remove";
            this.btRemove.Id = 0;
            this.btRemove.Name = "btRemove";
            // 
            // cbLayout
            // 
            this.cbLayout.Caption = "Layout";
            this.cbLayout.Edit = this.repositoryItemComboBoxLayout;
            this.cbLayout.Id = 1;
            this.cbLayout.Name = "cbLayout";
            // 
            // repositoryItemComboBoxLayout
            // 
            this.repositoryItemComboBoxLayout.AutoHeight = false;
            this.repositoryItemComboBoxLayout.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBoxLayout.Name = "repositoryItemComboBoxLayout";
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btRemove,
            this.cbLayout});
            this.barManager1.MaxItemId = 2;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemComboBoxLayout});
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(210, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 32);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(210, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 32);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(210, 0);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 32);
            // 
            // SurveillanceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.btnSurveillance);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "SurveillanceControl";
            this.Size = new System.Drawing.Size(210, 32);
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
