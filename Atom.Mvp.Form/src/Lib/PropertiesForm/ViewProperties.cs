/*
 * Property-editor window that shows one tab per entry of PropertiesValues, each tab holding a
 * DevExpress property grid bound to that entry's object. UpdateView rebuilds every tab from the
 * dictionary, first unhooking the old grids. The option setters store a flag and rerun UpdateView
 * through InvokeMethodeAsync. Each edit marks the view as changed and goes to the presenter, which
 * can ask the grid to reload its rows. Ok closes only when the presenter's save returns true;
 * Cancel notifies the presenter and then closes. A descriptor hook can reorder properties and
 * appends restart-required notes to descriptions.
 */
using Atom.Core.Attributes;
using Atom.Core.Editors;
using Atom.Mvp.Form.Themes;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTab;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using PropertySort = DevExpress.XtraVerticalGrid.PropertySort;

namespace Atom.Mvp.Form.Lib.PropertiesForm
{
    /// <summary>
    /// Represente une View, basé sur la forme des éditeurs de propriétés de Visual Studio et de Microsoft Office
    /// </summary>
    /// <seealso cref="Atom.Mvp.Form.Lib.IViewProperties" />
    public class ViewProperties : ViewPropertiesDesign, IViewProperties
    {
        #region Implementation des champs

        /// <summary>
        /// Supplies the property collection whose order CustomPropertyDescriptors applies when
        /// custom sorting is on.
        /// </summary>
        private readonly PropertySorter _pSorter = new PropertySorter();
        /// <summary>
        /// Maps tab name to edited object. Because it is a SortedDictionary, tabs are created in
        /// key order, not insertion order: adding "Zeta" and then "Alpha" gives tabs Alpha, Zeta.
        /// </summary>
        private readonly SortedDictionary<string, object> _sVal;
        private string _caption = string.Empty;
        /// <summary>
        /// Set true by the first cell edit, and nothing in this class sets it back to false.
        /// </summary>
        private bool _isValueChanged;
        /// <summary>
        /// When true, UpdateView turns off the grid's alphabetical sort so that
        /// CustomPropertyDescriptors imposes the sorter's order.
        /// </summary>
        private bool _enableCustomSortBasedOnPropertyOrderAttribut;
        /// <summary>
        /// When true, modified values are drawn in a regular font instead of the grid's
        /// modified-value style.
        /// </summary>
        private bool _disableBoldNonDefaultValue;

        private IContainer components = null;
        private XtraTabControl tabControl;
        private XtraTabPage tabPageGeneral;
        private SimpleButton buttonOk;
        private SimpleButton buttonCancel;
        private PanelControl panelBottom;
        private PanelControl panelMain;

        #endregion

        #region Implementation des propriétés

        /// <summary>
        /// Exposes the live dictionary, so callers fill it and then call UpdateView. Changes appear
        /// only after the next rebuild.
        /// </summary>
        public SortedDictionary<string, object> PropertiesValues => _sVal;

        //
        // Résumé :
        //     Obtient ou définit le texte associé à cette vue.
        //
        // Retours :
        //     Texte associé à ce vue.
        public string Caption
        {
            get
            {
                return _caption;
            }

            // Keeps the form title and TabText in step with the caption.
            set
            {
                _caption = value;
                Text = value;
                TabText = value;
            }
        }

        /// <summary>
        /// Détermine si la valeur est changée ou pa s
        /// </summary>
        public bool IsValueChanged => _isValueChanged;
        #endregion

        #region Constructeur(s)

        public ViewProperties()
        {
            _sVal = new SortedDictionary<string, object>();
            InitializeComponent();
        }

        #endregion

        #region Implementation des Methodes

        /// <summary>
        /// Returns the first PropertyGridControl on the first tab whose text equals tabName. It
        /// returns null for an empty name, no matching tab, or a matching tab without a grid. The
        /// break stops at the first match even if a later tab has the same text. Exceptions are
        /// logged and also yield null.
        /// </summary>
        public PropertyGridControl GetPropertyGridByTabName(string tabName)
        {
            try
            {
                if (string.IsNullOrEmpty(tabName)) return null;
                foreach (XtraTabPage item in tabControl.TabPages)
                {
                    if (item.Text == tabName && item.Controls != null)
                    {
                        foreach (var control in item.Controls)
                        {
                            if (control is PropertyGridControl grid)
                                return grid;
                        }
                        break;
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                Presenter.Logger.Warn(GetType().Name + StringTable.Get(484195917) + ex.Message);
                return null;
            }

        }

        /// <summary>
        /// Rebuilds all tabs under suspended layout. Old grids are unhooked before the pages are
        /// cleared, so discarded grids no longer call into this view. An empty dictionary leaves
        /// the tab control with no pages.
        /// </summary>
        public void UpdateView()
        {
            tabControl.SuspendLayout();
            RemoveEventPropertyResources();
            tabControl.TabPages.Clear();
            UserLookAndFeel userLookFeel;
            int tabNumber = 0;

            // tabNumber follows the page just added (0 for the first key, 1 for the second, and so
            // on), so it must stay in step with the Add call.
            foreach (var pair in PropertiesValues)
            {
                tabControl.TabPages.Add(pair.Key);
                var g = new PropertyGridControl();
                g.CellValueChanged += ProCellValueChanged;
                g.Text = StringTable.Get(484195877);
                g.SelectedObject = pair.Value;
                g.Dock = DockStyle.Fill;
                g.BorderStyle = BorderStyles.NoBorder;

                if (_disableBoldNonDefaultValue)
                {
                    // Copies the painted modified-value font as Regular, and UseFont makes this
                    // appearance override take effect.
                    g.Appearance.ModifiedRecordValue.Font = new Font(g.ViewInfo.PaintAppearance.ModifiedRecordValue.Font, FontStyle.Regular);
                    g.Appearance.ModifiedRecordValue.Options.UseFont = true;
                }

                // NoSort leaves the order to CustomPropertyDescriptors, which sorts only when this
                // flag is set and the grid is in NoSort.
                g.OptionsBehavior.PropertySort = _enableCustomSortBasedOnPropertyOrderAttribut
                    ? PropertySort.NoSort // on applique un tri personnalisé si nous avons des attributs 'PropertyOrder'
                    : PropertySort.Alphabetical;

                g.CustomPropertyDescriptors += CustomPropertyDescriptors; // Gestion du tri spécifique 

                tabControl.TabPages[tabNumber].Controls.Add(g);

                // A description panel is docked under the grid unless the default look-and-feel
                // matches both the skin name and the SVG palette compared here. A difference in
                // either one is enough to add the panel.
                userLookFeel = DevExpress.LookAndFeel.UserLookAndFeel.Default;
                if (userLookFeel.SkinName != StringTable.Get(484195860) || userLookFeel.ActiveSvgPaletteName != StringTable.Get(484195845))
                {
                    var pdc = new PropertyDescriptionControl
                    {
                        Dock = DockStyle.Bottom,
                        PropertyGrid = g,
                        AutoHeight = true
                    };
                    tabControl.TabPages[tabNumber].Controls.Add(pdc);
                }
                tabNumber++;
            }
            tabControl.ResumeLayout();
        }

        /// <summary>
        /// Marks the view changed on every edit, even when the field name is missing. The presenter
        /// is consulted only for named fields, and a true answer makes the grid re-read its rows so
        /// that values changed by the presenter appear.
        /// </summary>
        private void ProCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            _isValueChanged = true;
            if (!string.IsNullOrEmpty(e?.Row?.Properties?.FieldName)
                    && Presenter.CellValueChanged(e.Row.Properties.FieldName, e.Value))
            {
                if (sender is PropertyGridControl grd)
                    grd.UpdateRows();
            }
        }

        /// <summary>
        /// Sets the size as both the minimum and the current size, so the form cannot afterwards be
        /// shrunk below it.
        /// </summary>
        public void ResizeWindow(int width, int height)
        {
            System.Windows.Forms.MethodInvoker method = delegate ()
            {
                MinimumSize = new Size(width, height);
                Size = new Size(width, height);
            };
            InvokeMethodeAsync(method);
        }

        /// <summary>
        /// Active le tri des propriétés basé sur la valeur du <see cref="PropertyOrderAttribute"/>
        /// </summary>
        public void EnableCustomPropertySortBasedOnPropertyOrderAttribut(bool enable)
        {
            // Stores the flag and rebuilds every tab so the new sort mode takes effect. Failures
            // are logged as warnings and not rethrown.
            try
            {
                _enableCustomSortBasedOnPropertyOrderAttribut = enable;
                InvokeMethodeAsync(delegate ()
                {
                    UpdateView();
                });
            }
            catch (Exception ex)
            {
                Presenter.Logger.Warn(GetType().Name + StringTable.Get(484194803) + ex.Message);
            }
        }

        /// <summary>
        /// A rebuild is needed because the font setting is applied only when UpdateView creates the
        /// grids.
        /// </summary>
        public void DisableNonDefaultValueBold(bool disable)
        {
            try
            {
                _disableBoldNonDefaultValue = disable;
                InvokeMethodeAsync(delegate ()
                {
                    UpdateView();
                });
            }
            catch (Exception ex)
            {
                Presenter.Logger.Warn(GetType().Name + StringTable.Get(484194803) + ex.Message);
            }
        }
        /// <summary>
        /// Active/desactive l'affichage des séparateurs dans les propriétés
        /// </summary>
        /// <param name="value">valeur de titre de séparateurs</param>
        public void EnableCategory(bool value)
        {
            // The value is not stored, so grids created by a later UpdateView do not get it. Call
            // this again after each rebuild.
            try
            {
                foreach (XtraTabPage item in tabControl.TabPages)
                {
                    if (item.Controls != null)
                    {
                        foreach (var control in item.Controls)
                        {
                            if (control is PropertyGridControl grid)
                                grid.OptionsView.ShowRootCategories = value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Presenter.Logger.Warn(GetType().Name + StringTable.Get(484194743) + ex.Message);
            }
        }

        /// <summary>
        /// Moves the row captioned categoryName to the end of the first grid on the first tab named
        /// tabName, passing a null target to MoveRow. An empty argument, an unknown tab or an
        /// unknown caption does nothing.
        /// </summary>
        public void MoveCategoryToEnd(string categoryName, string tabName)
        {
            try
            {
                if (string.IsNullOrEmpty(categoryName) || string.IsNullOrEmpty(tabName))
                    return;
                foreach (XtraTabPage item in tabControl.TabPages)
                {
                    if (item.Text == tabName && item.Controls != null)
                    {
                        foreach (var control in item.Controls)
                        {
                            if (control is PropertyGridControl grid)
                            {
                                var row = grid.GetRowByCaption(categoryName);
                                if (row == null) break;
                                grid.MoveRow(row, null, false);
                                break;
                            }
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Presenter.Logger.Warn(GetType().Name + StringTable.Get(484194709) + ex.Message);
            }
        }

        #endregion

        #region Implementation des Methodes

        /// <summary>
        /// Recolours both panels after the base theme is applied so that they match the theme
        /// background, here and in the dark variant.
        /// </summary>
        protected override void SetThemeVS2015Light()
        {
            base.SetThemeVS2015Light();
            panelBottom.BackColor = ColorVS2015Light.Light;
            panelMain.BackColor = ColorVS2015Light.Light;
        }

        protected override void SetThemeVS2015Dark()
        {
            base.SetThemeVS2015Dark();
            panelBottom.BackColor = ColorVS2015Dark.Dark;
            panelMain.BackColor = ColorVS2015Dark.Dark;
        }
        #endregion

        #region Evenements

        private void CancelButtonClick(object sender, EventArgs e)
        {
            // The presenter is notified first, and Close runs whatever the presenter does.
            Presenter.ViewCancel();
            Close();
        }

        private void OkButtonClick(object sender, EventArgs e)
        {
            // A false result keeps the form open with the user's edits still in place.
            if (Presenter.ViewSaveProperties()) //on demande de faire la validation logique
                Close();
        }

        /// <summary>
        /// Permet de gerer le propertyDescriptor
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomPropertyDescriptors(object sender,
            CustomPropertyDescriptorsEventArgs e)
        {
            if (sender is PropertyGridControl grid)
            {
                // A null collection from the sorter leaves the grid's own descriptors untouched.
                var collection = _pSorter.GetProperties(e.Context,
                    grid.SelectedObject, e.Attributes);
                if (collection == null) return;

                // Both conditions are checked, so the flag alone does not sort a grid whose sort
                // mode is no longer NoSort.
                if (_enableCustomSortBasedOnPropertyOrderAttribut
                        && grid.OptionsBehavior.PropertySort == PropertySort.NoSort)
                {
                    // récupère noms des propriétés
                    int i = 0;
                    // The array is sized to the whole collection but null descriptors are skipped,
                    // so trailing slots stay null. For example, descriptors A, null, C give [A, C,
                    // null].
                    var colValues = new string[collection.Count];
                    foreach (PropertyDescriptor pd in collection)
                    {
                        if (pd != null)
                            colValues[i++] = pd.Name;
                        RemoveBottomPanelWithTitleWarningOrInformation(pd);
                    }

                    // trie personnalisé en fonction des attributs 
                    e.Properties.Sort(colValues);
                }
                else
                {
                    foreach (PropertyDescriptor pd in collection)
                        RemoveBottomPanelWithTitleWarningOrInformation(pd);
                }
            }
        }
        /// <summary>
        /// Detaches both handlers from every grid on the current tabs. UpdateView calls it before
        /// clearing the pages.
        /// </summary>
        private void RemoveEventPropertyResources()
        {
            foreach (XtraTabPage item in tabControl.TabPages)
            {
                if (item.Controls != null)
                {
                    foreach (var control in item.Controls)
                    {
                        if (control is PropertyGridControl grid)
                        {
                            grid.CellValueChanged -= ProCellValueChanged;
                            grid.CustomPropertyDescriptors -= CustomPropertyDescriptors;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Supprimer le tile et description du bottom panel
        /// </summary>
        /// <param name="property">propriété</param>
        private void RemoveBottomPanelWithTitleWarningOrInformation(PropertyDescriptor property)
        {
            // Appends the restart-required text to the description at most once: the
            // case-insensitive Contains check stops a repeat when descriptors are requested again.
            // It writes through a non-public DescriptionAttribute property found by reflection. A
            // null description, a failed lookup or any exception leaves the description as it was.
            if (property == null) return;
            try
            {
                var serverRestartRequiredAttribute = property.Attributes[typeof(ServerRestartRequiredAttribute)] as ServerRestartRequiredAttribute;
                var descriptionAttribute = property.Attributes[typeof(DescriptionAttribute)] as DescriptionAttribute;

                if (serverRestartRequiredAttribute?.Description != null && descriptionAttribute != null)
                {
                    var memberDescriptionField = descriptionAttribute.GetType().GetProperty(StringTable.Get(484194678), BindingFlags.Instance | BindingFlags.NonPublic);
                    if (memberDescriptionField != null)
                    {
                        if (descriptionAttribute.Description?.Contains(serverRestartRequiredAttribute.Description, StringComparison.InvariantCultureIgnoreCase) == false)
                        {
                            memberDescriptionField.SetValue(descriptionAttribute,
                                $@"{descriptionAttribute.Description}{Environment.NewLine}{serverRestartRequiredAttribute.Description}");
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Disposes the designer components only when called with disposing true, then lets the
        /// base release the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the fixed layout: the tab control fills the main panel, and Ok and Cancel sit
        /// bottom-right in a bottom panel, wired to OkButtonClick and CancelButtonClick. The 400 by
        /// 500 minimum size set here can be replaced by ResizeWindow.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl = new DevExpress.XtraTab.XtraTabControl();
            this.tabPageGeneral = new DevExpress.XtraTab.XtraTabPage();
            this.buttonOk = new DevExpress.XtraEditors.SimpleButton();
            this.buttonCancel = new DevExpress.XtraEditors.SimpleButton();
            this.panelBottom = new DevExpress.XtraEditors.PanelControl();
            this.panelMain = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
            this.tabControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelBottom)).BeginInit();
            this.panelBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelMain)).BeginInit();
            this.panelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(2, 2);
            this.tabControl.Margin = new System.Windows.Forms.Padding(6, 6, 6, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.Size = new System.Drawing.Size(466, 528);
            this.tabControl.TabIndex = 0;
            // 
            // tabPageGeneral
            // 
            this.tabPageGeneral.Name = "tabPageGeneral";
            this.tabPageGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageGeneral.Size = new System.Drawing.Size(444, 494);
            this.tabPageGeneral.Text = "tabPageGeneral";
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.Location = new System.Drawing.Point(345, 6);
            this.buttonOk.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(57, 23);
            this.buttonOk.TabIndex = 1;
            this.buttonOk.Text = "&Ok";
            this.buttonOk.Click += new System.EventHandler(this.OkButtonClick);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Location = new System.Drawing.Point(408, 6);
            this.buttonCancel.Margin = new System.Windows.Forms.Padding(3, 3, 6, 6);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(56, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "&Annuler";
            this.buttonCancel.Click += new System.EventHandler(this.CancelButtonClick);
            // 
            // panelBottom
            // 
            this.panelBottom.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelBottom.Controls.Add(this.buttonOk);
            this.panelBottom.Controls.Add(this.buttonCancel);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 532);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(470, 35);
            this.panelBottom.TabIndex = 4;
            // 
            // panelMain
            // 
            this.panelMain.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelMain.Controls.Add(this.tabControl);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(470, 532);
            this.panelMain.TabIndex = 5;
            // 
            // ViewProperties
            // 
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(470, 567);
            this.ControlBox = false;
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.panelBottom);
            this.MinimumSize = new System.Drawing.Size(400, 500);
            this.Name = "ViewProperties";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.TabText = "ViewProperties";
            this.Text = "ViewProperties";
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
            this.tabControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelBottom)).EndInit();
            this.panelBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelMain)).EndInit();
            this.panelMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion


    }
}
