/*
 * Shows one tile per alarm in a flow panel and turns tile clicks and drag-drop into events for the
 * presenter. Tiles are found, updated and removed by alarm Guid through InvokeMethode. Their order
 * in flowPanel.Controls is the screen order, which Up and Down change and SaveOptions stores. The
 * view never adds a tile on its own: drops and LoadOptions only raise AddAlarm, and a tile appears
 * when DrawSurveillance is called. _isReadOnly decides the state of new tiles and whether drops
 * are accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Atom.Core;
using Atom.Core.EventArguments;
using Atom.Core.Persistence;
using DevExpress.XtraTreeList.Nodes;
using LapMonitor.IViews;
using LapMonitor.Views.Controls;

namespace LapMonitor.Views
{
    /// <summary>
    /// Monitoring window: one tile (SurveillanceControl) per alarm, coloured by the alarm's status,
    /// each linked to a layout that a double click loads. Alarms are dropped on it from the alarm
    /// tree.
    /// </summary>
    public class ViewSurveillance : ViewSurveillanceDesigner, IViewSurveillance
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Set outside InvokeMethode so that DrawSurveillance and DragEnter see the new value at
        /// once.
        /// </summary>
        private bool _isReadOnly;

        public ViewSurveillance()
        {
            InitializeComponent();

            // Copy puts the tile list on the clipboard through OnViewCopy.
            this.AllowViewCopy = true;
            this.AllowViewPaste = true;
        }

        public event AddItemEventHandler AddAlarm;

        public event RemoveItemEventHandler RemoveAlarm;

        public event EventHandler<EventArgsOneParameter<Guid>> LoadLayoutAsked;

        public event EventHandler<EventArgsTwoParameters<Guid, Guid>> AlarmLayoutLinkChanged;

        /// <summary>
        /// Maps a layout Guid to its display name. It feeds both the tile labels and the list a
        /// tile offers. A null value is read as empty.
        /// </summary>
        public Dictionary<Guid, string> ListLayoutDisplayName { get; set; } = new Dictionary<Guid, string>();

        /// <summary>
        /// The tiles, in their order on the screen.
        /// </summary>
        public IEnumerable<SurveillanceControl> Tiles => this.flowPanel.Controls.OfType<SurveillanceControl>();

        public void DrawSurveillance(string name, SurveillanceStatus status, Guid id, Guid linkedLayoutId)
        {
            // There is no check for an existing id. Drawing the same id twice makes two tiles, and
            // FindTile then finds only the first.
            InvokeMethode(() =>
            {
                var tile = new SurveillanceControl
                {
                    Id = id,
                    Text = name,
                    Status = ToStatusType(status),
                    LinkLayoutId = linkedLayoutId,
                    LinkLayoutDisplayName = GetLayoutName(linkedLayoutId),
                    IsReadOnly = _isReadOnly,
                    GetLayoutList = GetLayoutList
                };
                // Each handler uses sender to tell which tile raised the request.
                tile.RemoveAsked += this.Tile_RemoveAsked;
                tile.UpAsked += this.Tile_UpAsked;
                tile.DownAsked += this.Tile_DownAsked;
                tile.LoadLayoutAsked += this.Tile_LoadLayoutAsked;
                tile.AlarmLayoutLinkChanged += this.Tile_AlarmLayoutLinkChanged;
                this.flowPanel.Controls.Add(tile);
            });
        }

        public void UpdateSurveillance(Guid id, SurveillanceStatus status, string name, Guid linkedLayoutId)
        {
            InvokeMethode(() =>
            {
                // An id with no tile is ignored.
                var tile = FindTile(id);
                if (tile != null)
                {
                    tile.Text = name;
                    tile.Status = ToStatusType(status);
                    tile.LinkLayoutId = linkedLayoutId;
                    // The name is looked up again, so a layout missing from ListLayoutDisplayName
                    // shows an empty name.
                    tile.LinkLayoutDisplayName = GetLayoutName(linkedLayoutId);
                }
            });
        }

        public void RemoveSurveillance(Guid id)
        {
            InvokeMethode(() =>
            {
                var tile = FindTile(id);
                if (tile != null)
                {
                    this.flowPanel.Controls.Remove(tile);
                    // Removing a control from Controls does not dispose it, so it is disposed
                    // here.
                    tile.Dispose();
                }
            });
        }

        public void ClearAllSurveillance()
        {
            InvokeMethode(() =>
            {
                // ToList takes a snapshot, because removing from Controls while enumerating it
                // would change the collection being read.
                foreach (var tile in Tiles.ToList())
                {
                    this.flowPanel.Controls.Remove(tile);
                    tile.Dispose();
                }
            });
        }

        public void SetReadOnly(bool readOnly)
        {
            _isReadOnly = readOnly;
            InvokeMethode(() =>
            {
                // Turning AllowDrop off stops drops on the panel. DragEnter also checks
                // _isReadOnly.
                this.flowPanel.AllowDrop = !readOnly;
                foreach (var tile in Tiles)
                {
                    tile.IsReadOnly = readOnly;
                }
            });
        }

        /// <summary>
        /// The alarms of the tiles, in their order, so a layout or a paste reopens the same tiles.
        /// </summary>
        public override AtomPersistenceData SaveOptions()
        {
            // Ids are listed in screen order, for example [A, C, B] after C was moved up.
            return new SurveillanceFormPersistenceData { AlarmIds = Tiles.Select(t => t.Id).ToList() };
        }

        public override void LoadOptions(AtomPersistenceData data)
        {
            // Any other data type, or a null list, is ignored. Existing tiles are not cleared
            // here. Each saved id raises AddAlarm in saved order.
            if (data is SurveillanceFormPersistenceData localData && localData.AlarmIds != null)
            {
                foreach (var id in localData.AlarmIds)
                {
                    AddAlarm?.Invoke(id);
                }
            }
        }

        protected override void OnViewCopy()
        {
            SaveOptions().CopyToClipboard();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        private static StatusType ToStatusType(SurveillanceStatus status)
        {
            // Both enums number Unknown, Ok, Warning and Alert alike.
            return (StatusType)(int)status;
        }

        private string GetLayoutName(Guid layoutId)
        {
            // A null dictionary or a missing key gives an empty string.
            return ListLayoutDisplayName != null && ListLayoutDisplayName.TryGetValue(layoutId, out var name) ? name : string.Empty;
        }

        private IEnumerable<CoupleGuidText> GetLayoutList()
        {
            // Builds a new list on each call, in the dictionary's enumeration order.
            return (ListLayoutDisplayName ?? new Dictionary<Guid, string>()).Select(p => new CoupleGuidText(p.Key, p.Value)).ToList();
        }

        private SurveillanceControl FindTile(Guid id)
        {
            return Tiles.FirstOrDefault(t => t.Id == id);
        }

        private void Tile_RemoveAsked(object sender, EventArgs e)
        {
            // The tile is not removed here. RemoveAlarm is raised, and the tile goes away only
            // when RemoveSurveillance is called for it.
            RemoveAlarm?.Invoke(((SurveillanceControl)sender).Id);
        }

        private void Tile_UpAsked(object sender, EventArgs e)
        {
            var tile = (SurveillanceControl)sender;
            // The child index is the on-screen position. With tiles A, B, C, Up on C (index 2)
            // sets it to 1, giving A, C, B, and the layout is saved. Up on A does nothing and
            // saves nothing.
            var index = this.flowPanel.Controls.GetChildIndex(tile);
            if (index > 0)
            {
                this.flowPanel.Controls.SetChildIndex(tile, index - 1);
                Presenter.SaveCurrentLayout();
            }
        }

        private void Tile_DownAsked(object sender, EventArgs e)
        {
            var tile = (SurveillanceControl)sender;
            var index = this.flowPanel.Controls.GetChildIndex(tile);
            // Down on the last tile does nothing and saves nothing.
            if (index < this.flowPanel.Controls.Count - 1)
            {
                this.flowPanel.Controls.SetChildIndex(tile, index + 1);
                Presenter.SaveCurrentLayout();
            }
        }

        private void Tile_LoadLayoutAsked(object sender, EventArgsOneParameter<Guid> e)
        {
            // Raised again with this view as sender and the tile's layout Guid unchanged.
            LoadLayoutAsked?.Invoke(this, e);
        }

        private void Tile_AlarmLayoutLinkChanged(object sender, EventArgsTwoParameters<Guid, Guid> e)
        {
            // The tile's two Guids are passed on as they arrive.
            AlarmLayoutLinkChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Only alarm nodes of the alarm tree are accepted, and none in read-only mode.
        /// </summary>
        private void FlowPanel_DragEnter(object sender, DragEventArgs e)
        {
            // The effect starts at None, so failing any check below refuses the drop.
            e.Effect = DragDropEffects.None;
            if (!_isReadOnly && e.Data.GetDataPresent(typeof(TreeListNode)))
            {
                var source = (TreeListNode)e.Data.GetData(typeof(TreeListNode));
                // Only records that are AlarmNode with AlarmType Alarm are accepted. Any other
                // record or node type refuses the drop.
                if (source?.TreeList.GetDataRecordByNode(source) is AlarmNode { AlarmType: AlarmDataType.Alarm })
                {
                    e.Effect = DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Scroll;
                }
            }
        }

        /// <summary>
        /// Every selected alarm of the tree gets a tile.
        /// </summary>
        private void FlowPanel_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(TreeListNode)))
            {
                var source = (TreeListNode)e.Data.GetData(typeof(TreeListNode));
                // This is reached only when DragEnter allowed the drop. It walks the tree's whole
                // selection, not just the dragged node, and skips selected records that are not
                // alarms.
                foreach (TreeListNode node in source.TreeList.Selection)
                {
                    if (source.TreeList.GetDataRecordByNode(node) is AlarmNode { AlarmType: AlarmDataType.Alarm } alarmNode)
                    {
                        // There is no duplicate check here; each dropped alarm raises AddAlarm.
                        AddAlarm?.Invoke(alarmNode.Id);
                    }
                }
            }
        }

        #region Code généré par le Concepteur de composants

        private void InitializeComponent()
        {
            this.flowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // flowPanel
            // 
            this.flowPanel.AllowDrop = true;
            this.flowPanel.AutoScroll = true;
            this.flowPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowPanel.Location = new System.Drawing.Point(0, 0);
            this.flowPanel.Name = "flowPanel";
            this.flowPanel.Size = new System.Drawing.Size(460, 300);
            this.flowPanel.TabIndex = 0;
            this.flowPanel.DragDrop += new System.Windows.Forms.DragEventHandler(this.FlowPanel_DragDrop);
            this.flowPanel.DragEnter += new System.Windows.Forms.DragEventHandler(this.FlowPanel_DragEnter);
            // 
            // ViewSurveillance
            // 
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(460, 300);
            this.Controls.Add(this.flowPanel);
            this.Name = "ViewSurveillance";
            this.TabText = "Monitoring";
            this.Text = "Monitoring";
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Its Controls collection is the only store of tiles and their order.
        /// </summary>
        private System.Windows.Forms.FlowLayoutPanel flowPanel;
    }
}
