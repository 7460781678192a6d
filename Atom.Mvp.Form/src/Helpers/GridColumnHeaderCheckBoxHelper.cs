/*
 * Puts a select-all check box in a grid column's header and keeps it in step with the Boolean
 * cells below. The constructor hooks the view's header-drawing, mouse and cell-change events and
 * the column's check editor. The header box is painted with that same editor, and its glyph bounds
 * are remembered from the last paint, so a left click inside them sets every data row to the new
 * state. Any edit in the column recomputes the header as checked only when every row is true. The
 * column's ColumnEdit must be a RepositoryItemCheckEdit whose cells hold bool values.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Helpers
{
    public class GridColumnHeaderCheckBoxHelper
    {
        public GridColumnHeaderCheckBoxHelper(GridView view, GridColumn checkColumn)
        {
            _view = view;

            _checkColumn = checkColumn;
            _repositoryItem = checkColumn.ColumnEdit as RepositoryItemCheckEdit;

            // Posting the editor on each change commits a click right away, so CellValueChanged
            // fires and the header updates without the user leaving the cell.
            _repositoryItem.EditValueChanged += new EventHandler(repositoryItem_EditValueChanged);

            _checkColumn.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Far;
            _checkColumn.OptionsFilter.AllowFilter = false;

            _view.CustomDrawColumnHeader += new ColumnHeaderCustomDrawEventHandler(view_CustomDrawColumnHeader);
            _view.MouseDown += new MouseEventHandler(view_MouseDown);
            _view.CellValueChanged += new CellValueChangedEventHandler(view_CellValueChanged);

            this.CheckAll();
        }

        private GridView _view;
        private GridColumn _checkColumn;
        private RepositoryItemCheckEdit _repositoryItem;
        private bool _checked = false;
        /// <summary>
        /// Glyph bounds from the last header paint. They stay empty until the header is first
        /// drawn, so clicks before that hit nothing.
        /// </summary>
        private Rectangle glyphRect;

        /// <summary>
        /// Setting State changes only the stored flag; it neither repaints the header nor touches
        /// any row.
        /// </summary>
        public bool State
        {
            get { return _checked; }
            set { _checked = value; }
        }

        private void DrawCheckBox(Graphics g, Rectangle r, bool Checked)
        {
            CheckEditViewInfo info = _repositoryItem.CreateViewInfo() as CheckEditViewInfo;
            CheckEditPainter painter = _repositoryItem.CreatePainter() as CheckEditPainter;
            if (info == null || painter == null)
                return;
            info.EditValue = Checked;
            info.SetDisplayText(string.Empty);
            info.Bounds = r;
            info.CalcViewInfo(g);
            // Kept for hit testing in view_MouseDown.
            glyphRect = info.CheckInfo.GlyphRect;
            ControlGraphicsInfoArgs args = new ControlGraphicsInfoArgs(info, new GraphicsCache(g), r);
            painter.Draw(args);
            args.Cache.Dispose();
        }

        /// <summary>
        /// Rows true, false, true give false. With no data rows the loop does not run and the
        /// header shows checked.
        /// </summary>
        private void CheckAll()
        {
            bool check = true;
            for (int i = 0; i < _view.DataRowCount; i++)
            {
                if ((bool)_view.GetRowCellValue(i, _checkColumn) == false)
                {
                    check = false;
                }
            }
            _checked = check;
            _view.InvalidateColumnHeader(_checkColumn);
        }

        private void view_MouseDown(object sender, MouseEventArgs e)
        {
            _view.CalcHitInfo(e.Location);
            if (e.Clicks == 1 && e.Button == System.Windows.Forms.MouseButtons.Left && glyphRect.Contains(e.Location))
            {
                _checked = !_checked;

                // Unhooked during the bulk set; otherwise each SetRowCellValue would rerun
                // CheckAll and overwrite _checked partway through the loop.
                _view.CellValueChanged -= view_CellValueChanged;

                _view.BeginDataUpdate();

                for (int i = 0; i < _view.DataRowCount; i++)
                    _view.SetRowCellValue(i, _checkColumn, _checked);

                _view.EndDataUpdate();

                _view.CellValueChanged += view_CellValueChanged;

                // Marks the click as handled so the grid's own mouse handling does not process it
                // as well.
                DXMouseEventArgs.GetMouseArgs(e).Handled = true;
            }
        }

        private void view_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.Column == _checkColumn)
                this.CheckAll();
        }

        private void view_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
        {
            if (e.Column == _checkColumn)
            {
                // The default header, with text aligned to the far side by the constructor, is
                // drawn first, and the box is then painted over the same bounds.
                e.DefaultDraw();
                this.DrawCheckBox(e.Graphics, e.Bounds, _checked);
                e.Handled = true;
            }
        }

        private void repositoryItem_EditValueChanged(object sender, EventArgs e)
        {
            _view.PostEditor();
        }
    }
}
