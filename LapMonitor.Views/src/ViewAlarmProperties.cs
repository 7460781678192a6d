/*
 * Shows alarm objects in a DevExpress property grid that fills the view and lets the user edit
 * them. The SetAlarm overloads load one object or an array into the grid through InvokeMethode.
 * Each edited cell then calls Presenter.SaveCurrentAlarmValue. SetReadOnly turns editing on or
 * off, and Dispose frees the grid.
 */
using System.Windows.Forms;

namespace LapMonitor.Views
{
    public class ViewAlarmProperties : ViewAlarmPropertiesDesigner, LapMonitor.IViews.IViewAlarmProperties
    {
        private System.ComponentModel.IContainer components = null;



       


        public ViewAlarmProperties()
        {
            InitializeComponent();


            this.ActivateRenameCopyPasteMenuOnTabPage = true;

            this.pgAlarm.OptionsMenu.EnableContextMenu = false;


        }




     


        public  void ReleaseMemory()
        {
            if (pgAlarm != null)
                pgAlarm.Dispose();
        }


        /// <summary>
        /// Disabling the whole grid blocks user edits, so CellValueChanged is not raised by the
        /// user while readOnly is true.
        /// </summary>
        public  void SetReadOnly(bool readOnly)
        {
            this.pgAlarm.Enabled = !readOnly;
        }



        public  void SetAlarm(object alarmValue)
        {
            // The grid update is wrapped in a delegate and passed to InvokeMethode instead of
            // running it directly.
            MethodInvoker method = delegate ()
            {
                this.pgAlarm.SelectedObject = alarmValue;
                // Redraws the grid's rows for the object that was just assigned.
                this.pgAlarm.Refresh();

            };

            InvokeMethode(method);



        }





        /// <summary>
        /// Loads several objects at once, and unlike the single-object overload it does not call
        /// Refresh afterwards.
        /// </summary>
        public  void SetAlarm(object[] tabAlarmValue)
        {
            MethodInvoker method = delegate ()
            {
                this.pgAlarm.SelectedObjects =  tabAlarmValue ;

            };

            InvokeMethode(method);


        }

        /// <summary>
        /// Saves on every single cell edit; InitializeComponent attaches this handler.
        /// </summary>
        private void PgAlarm_CellValueChanged(object sender, DevExpress.XtraVerticalGrid.Events.CellValueChangedEventArgs e)
        {
            this.Presenter.SaveCurrentAlarmValue();
        }





        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed objects are released only when disposing is true.
            if (disposing)
            {
                ReleaseMemory();
                components?.Dispose();
                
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewAlarmProperties));
            this.pgAlarm = new DevExpress.XtraVerticalGrid.PropertyGridControl();
            ((System.ComponentModel.ISupportInitialize)(this.pgAlarm)).BeginInit();
            this.SuspendLayout();
            // 
            // pgAlarm
            // 
            this.pgAlarm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgAlarm.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pgAlarm.Location = new System.Drawing.Point(0, 0);
            this.pgAlarm.Name = "pgAlarm";
            this.pgAlarm.OptionsBehavior.PropertySort = DevExpress.XtraVerticalGrid.PropertySort.NoSort;
            this.pgAlarm.Size = new System.Drawing.Size(292, 273);
            this.pgAlarm.TabIndex = 1;
            this.pgAlarm.CellValueChanged += new DevExpress.XtraVerticalGrid.Events.CellValueChangedEventHandler(this.PgAlarm_CellValueChanged);
            // 
            // ViewAlarmProperties
            // 
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Controls.Add(this.pgAlarm);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("ViewAlarmProperties.IconOptions.Icon")));
            this.Name = "ViewAlarmProperties";
            this.TabText = "Channel properties";
            this.Text = "Channel properties";
            ((System.ComponentModel.ISupportInitialize)(this.pgAlarm)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// The view's only child control, created in InitializeComponent.
        /// </summary>
        private DevExpress.XtraVerticalGrid.PropertyGridControl pgAlarm;
    }
}
