/*
 * Shows a combo box as a painted label with a skin drop-down arrow, and once it is clicked hands
 * editing to a real DevExpress ComboBoxEdit created through the base class's edit-control hooks.
 * While no editor exists, the items and the selection live in private fields. CreateEditControl
 * copies them into the editor, and the getters and setters route to the editor while one is alive.
 * When the editor gains focus soon after a click on the painted surface, the control raises
 * DropDown, opens the popup and only then subscribes the selection and close handlers. Those
 * handlers copy the choice back and mark the edit as changed, so the base class commits it on
 * focus loss.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace Atom.Mvp.Form.Controls.VirtualControl
{

   public class VirtualComboBox : VirtualEditable
   {
      public VirtualComboBox()
      {
         // The right padding equals the scroll-bar width, the same width DoPaint uses for the
         // arrow strip.
         Padding = new Padding(0, 0, SystemInformation.VerticalScrollBarWidth, 0);

         WordWrap = false;
      }

      public event EventHandler DropDown;

      /// <summary>
      /// Hides the base BorderStyle so the combo always has a border: setting None stores
      /// FixedSingle instead, and an unchanged value is not reassigned.
      /// </summary>
      public new BorderStyle BorderStyle
      {
         get
         {
            return base.BorderStyle;
         }
         set
         {
            BorderStyle borderStyle = value == BorderStyle.None ? BorderStyle.FixedSingle : value;

            if (base.BorderStyle != borderStyle)
            {
               base.BorderStyle = borderStyle;
            }
         }
      }

      /// <summary>
      /// While an editor exists this returns the editor's own item collection, otherwise the
      /// private list. Items added during editing go to the editor's collection, which
      /// ReleaseEditControl clears, and the next editor is filled from the private list again.
      /// </summary>
      public IList Items
      {
         get
         {
            var comboBoxEdit = _editControl as ComboBoxEdit;

            if (comboBoxEdit != null)
            {
               return comboBoxEdit.Properties.Items;
            }

            return objects;
         }
      }

      /// <summary>
      /// The setter always stores the value but pushes it into a live editor only until the user
      /// has changed its text, so a programmatic update does not overwrite a pending user choice.
      /// </summary>
      public object SelectedItem
      {
         get
         {
            return selectedItem;
         }
         set
         {
            selectedItem = value;

            var comboBoxEdit = _editControl as ComboBoxEdit;

            if (comboBoxEdit != null && !EditTextHasChanged)
            {
               comboBoxEdit.SelectedItem = value;
            }
         }
      }

      /// <summary>
      /// Same rule as SelectedItem, applied to the editor's EditValue.
      /// </summary>
      public object SelectedValue
      {
         get
         {
            return selectedValue;
         }
         set
         {
            selectedValue = value;

            var comboBoxEdit = _editControl as ComboBoxEdit;

            if (comboBoxEdit != null && !EditTextHasChanged)
            {
               comboBoxEdit.EditValue = value;
            }
         }
      }

      /// <summary>
      /// After the base paint, draws the ribbon skin's button-arrow element in a strip at the right
      /// edge of PaintRectangle, as wide as a vertical scroll bar and as tall as the paint area.
      /// </summary>
      public override void DoPaint(Graphics graphics, Rectangle clipRectangle)
      {
         base.DoPaint(graphics, clipRectangle);

         SkinElement element = RibbonSkins.GetSkin(UserLookAndFeel.Default)[RibbonSkins.SkinButtonArrow];

         SkinElementPainter painter = SkinElementPainter.Default;

         var info = new SkinElementInfo(element);

         painter.CalcObjectMinBounds(info);

         var arrowButtonRectangle = new Rectangle
         (
            PaintRectangle.X + PaintRectangle.Width - SystemInformation.VerticalScrollBarWidth,
            PaintRectangle.Y,
            SystemInformation.VerticalScrollBarWidth,
            PaintRectangle.Height
         );

         info.Bounds = arrowButtonRectangle;

         info.Graphics = graphics;

         painter.DrawObject(info);
      }

      /// <summary>
      /// BeginUpdate and EndUpdate only reach the editor's item properties while editing; with no
      /// editor both do nothing, so a pair must fall within one edit session to stay balanced.
      /// </summary>
      public void BeginUpdate()
      {
         var comboBoxEdit = _editControl as ComboBoxEdit;

         if (comboBoxEdit != null)
         {
            RepositoryItem properties = comboBoxEdit.Properties;

            properties.BeginUpdate();
         }
      }

      public void EndUpdate()
      {
         var comboBoxEdit = _editControl as ComboBoxEdit;

         if (comboBoxEdit != null)
         {
            RepositoryItem properties = comboBoxEdit.Properties;

            properties.EndUpdate();
         }
      }

      /// <summary>
      /// Does nothing when no editor exists.
      /// </summary>
      public void CloseDropDown()
      {
         var comboBoxEdit = _editControl as ComboBoxEdit;

         if (comboBoxEdit != null)
         {
            comboBoxEdit.ClosePopup();
         }
      }

      protected override Control CreateEditControl(PanelControl panel)
      {
         // Places the panel itself instead of keeping the base class's client-area placement: the
         // control's location shifted by the parent's scroll position, with the size grown by one
         // pixel each way.
         Point location = Location;

         Point position = VirtualParent.ScrollPosition;

         location.X += position.X;
         location.Y += position.Y;

         panel.Location = location;

         panel.Size = Size;

         panel.Width++;
         panel.Height++;

         var comboBoxEdit = new ComboBoxEdit();

         comboBoxEdit.ReadOnly = ReadOnly;

         // Fills the editor from the private list, then restores the selection, preferring the
         // stored item over the stored value when both are set.
         comboBoxEdit.Properties.Items.AddRange(objects.ToArray());

         if (selectedItem != null)
         {
            comboBoxEdit.SelectedItem = selectedItem;
         }
         else if (selectedValue != null)
         {
            comboBoxEdit.EditValue = selectedValue;
         }

         // Each drop-down row is six pixels shorter than the control, e.g. a 24-pixel control
         // gives 18-pixel rows; AutoHeight is turned off below so the explicit Height takes
         // effect.
         comboBoxEdit.Properties.DropDownItemHeight = Height - 6;

         comboBoxEdit.Properties.DropDownRows = 8;

         comboBoxEdit.Properties.AutoHeight = false;

         comboBoxEdit.Height = Height;

         comboBoxEdit.Properties.AllowMouseWheel = false;

         // Only the focus handler is attached here; the close, selection and key handlers are
         // attached in ComboBoxEdit_Activated after the popup opens.
         comboBoxEdit.GotFocus += ComboBoxEdit_Activated;

         isSelectedItemChanged = false;

         return comboBoxEdit;
      }

      /// <summary>
      /// Detaches every handler this class may have attached; removing one that was never attached
      /// is harmless. The editor's item list is then emptied before the base class disposes the
      /// control.
      /// </summary>
      protected override void ReleaseEditControl()
      {
         var comboboxEdit = _editControl as ComboBoxEdit;

         if (comboboxEdit != null)
         {
            comboboxEdit.GotFocus -= ComboBoxEdit_Activated;

            comboboxEdit.Closed -= ComboBoxEdit_Closed;

            comboboxEdit.SelectedIndexChanged -= ComboBoxEdit_SelectedIndexChanged;

            comboboxEdit.SelectedValueChanged -= ComboBoxEdit_SelectedValueChanged;

            comboboxEdit.PreviewKeyDown -= ComboBoxEdit_PreviewKeyDown;

            comboboxEdit.Properties.Items.Clear();
         }
      }

      /// <summary>
      /// Read-only combos never write back; otherwise the base copies the editor text into Text and
      /// then the selection is copied.
      /// </summary>
      protected override void SetValueFromEditControl()
      {
         if (!ReadOnly)
         {
            base.SetValueFromEditControl();

            SetSelectedValueFromEditControl();
         }
      }

      /// <summary>
      /// Runs when the popup closes. The selection counts as changed when its string form differs
      /// from the stored item's, with null matching null. EditTextHasChanged is set either way, so
      /// the base commits rather than discards on focus loss.
      /// </summary>
      private void ComboBoxEdit_Closed(object sender, EventArgs e)
      {
         if (ReadOnly) return;

         var comboBoxEdit = sender as ComboBoxEdit;

         if (comboBoxEdit != null)
         {
            if (selectedItem?.ToString() != comboBoxEdit.SelectedItem?.ToString())
            {
               isSelectedItemChanged = true;
            }

            EditTextHasChanged = true;

            ControlHelper.Validate(comboBoxEdit);
         }
      }

      /// <summary>
      /// Acts only when the focus follows a click on the painted control within the system
      /// double-click time, so focus arriving without such a click does not open the popup. It
      /// unsubscribes itself so the popup opens once per edit session, and raises DropDown before
      /// ShowPopup so subscribers run while Items already returns the editor's list.
      /// </summary>
      private void ComboBoxEdit_Activated(object sender, EventArgs e)
      {
         if (ReadOnly) return;

         var comboBoxEdit = sender as ComboBoxEdit;

         if (comboBoxEdit != null && EditControlHasBeenClickedQuickly())
         {
            comboBoxEdit.GotFocus -= ComboBoxEdit_Activated;

            if (DropDown != null)
            {
               DropDown(comboBoxEdit, EventArgs.Empty);
            }

            comboBoxEdit.ShowPopup();

            comboBoxEdit.Closed += ComboBoxEdit_Closed;
            comboBoxEdit.SelectedIndexChanged += ComboBoxEdit_SelectedIndexChanged;
            comboBoxEdit.SelectedValueChanged += ComboBoxEdit_SelectedValueChanged;
            comboBoxEdit.PreviewKeyDown += ComboBoxEdit_PreviewKeyDown;
         }
      }

      /// <summary>
      /// Both selection events do the same: flag a changed item, copy the selection back, and mark
      /// the edit as changed so it is committed on focus loss.
      /// </summary>
      private void ComboBoxEdit_SelectedIndexChanged(object sender, EventArgs e)
      {
         isSelectedItemChanged = true;

         SetSelectedValueFromEditControl();

         EditTextHasChanged = true;
      }

      private void ComboBoxEdit_SelectedValueChanged(object sender, EventArgs e)
      {
         isSelectedItemChanged = true;

         SetSelectedValueFromEditControl();

         EditTextHasChanged = true;
      }

      /// <summary>
      /// Only a read-only combo moves focus here on Tab, backward when Shift is held.
      /// </summary>
      private void ComboBoxEdit_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
      {
         if (ReadOnly && e.KeyCode == Keys.Tab)
         {
            FocusOnNextControl(e.Shift);
         }
      }

      /// <summary>
      /// Copies the editor's SelectedItem and EditValue into the fields. Text is replaced by the
      /// item's string only when an item is selected and a selection change has been flagged.
      /// </summary>
      private void SetSelectedValueFromEditControl()
      {
         if (ReadOnly) return;

         var comboBoxEdit = _editControl as ComboBoxEdit;

         if (comboBoxEdit != null)
         {
            selectedItem = comboBoxEdit.SelectedItem;

            selectedValue = comboBoxEdit.EditValue;

            if (selectedItem != null && isSelectedItemChanged)
            {
               Text = selectedItem.ToString();
            }
         }
      }

      /// <summary>
      /// Items held while no editor exists and copied into each new editor.
      /// </summary>
      private readonly List<object> objects = new List<object>();

      private object selectedItem, selectedValue;

      /// <summary>
      /// Reset when an editor is created and set by the close and selection handlers; it gates the
      /// Text update in SetSelectedValueFromEditControl.
      /// </summary>
      private bool isSelectedItemChanged;
   }
}
