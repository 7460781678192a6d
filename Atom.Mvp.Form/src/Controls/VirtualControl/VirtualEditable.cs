/*
 * Serves as the base for painted controls that swap in a real editor while being edited. A click
 * on the painted surface records the time and builds a borderless panel on the virtual parent.
 * That panel holds the editor returned by the subclass's CreateEditControl, whose events are wired
 * before it is focused. Leaving the editor through focus loss, validation or Tab commits the text
 * via SetValueFromEditControl and raises Validated, unless the control is read-only or nothing
 * changed, in which case the edit is discarded as with Escape. Either way the panel and editor are
 * removed and disposed and LostFocus is raised, while KeepEditFocus suppresses this handling
 * during deliberate focus moves.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Skins;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

using Atom.Mvp.Form.Themes;

namespace Atom.Mvp.Form.Controls.VirtualControl
{
   public abstract class VirtualEditable : VirtualLabel
   {
      public VirtualEditable()
      {
         // Clicks on the painted surface start an edit; hiding the control discards one.
         Click += VirtualEditable_Click;

         VisibleChanged += VirtualEditable_VisibleChanged;
      }

      public event EventHandler LostFocus;

      public event EventHandler GotFocus;

      /// <summary>
      /// Reports focus as having a live editor, the same test as IsEditing.
      /// </summary>
      public override bool Focused
      {
         get
         {
            return _editControl != null;
         }
      }

      public override bool CanFocus
      {
         get
         {
            return true;
         }
      }

      public bool IsEditing
      {
         get
         {
            return _editControl != null;
         }
      }

      /// <summary>
      /// Aliases the flag that makes the editor's LostFocus handler ignore focus loss; SetEditFocus
      /// raises it while focusing the editor and then restores the previous value.
      /// </summary>
      public bool KeepEditFocus
      {
         get
         {
            return isFocusOnNextControlInProgress;
         }
         set
         {
            isFocusOnNextControlInProgress = value;
         }
      }

      /// <summary>
      /// Both return false here because the fields are never set; a subclass overrides them to
      /// enable vertical text placement or Enter-to-commit.
      /// </summary>
      protected virtual bool AllowVerticalAlign
      {
         get
         {
            return allowVerticalAlign;
         }
      }

      protected virtual bool AllowMultiline
      {
         get
         {
            return allowMultiline;
         }
      }

      /// <summary>
      /// Set whenever the editor text changes and reset when an editor is created or released;
      /// while it is false, OnLostFocus discards instead of committing.
      /// </summary>
      protected bool EditTextHasChanged
      {
         get
         {
            return editTextHasChanged;
         }
         set
         {
            editTextHasChanged = value;
         }
      }
      
      /// <summary>
      /// Always starts a new edit session, replacing any existing editor, and always returns true.
      /// </summary>
      public override bool Focus()
      {
         SetEditFocus();

         return true;
      }

      /// <summary>
      /// Ends editing as if the editor had lost focus: commits when the text changed, otherwise
      /// discards.
      /// </summary>
      public override void UnFocus()
      {
         OnLostFocus();
      }

      /// <summary>
      /// Handlers are detached and the editor released before base disposal, so no editor or panel
      /// outlives the control.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         Click -= VirtualEditable_Click;

         VisibleChanged -= VirtualEditable_VisibleChanged;

         Resize -= VirtualEditable_Resize;

         LocationChanged -= VirtualEditable_LocationChanged;

         ReleaseEditControlProperties();

         base.Dispose(disposing);
      }

      protected virtual void VirtualControlClicked()
      {
         SetEditFocus();
      }

      /// <summary>
      /// Ticks are 100-nanosecond units, so dividing by 10,000 gives milliseconds: a click
      /// 2,500,000 ticks ago is 250 ms, which counts as quick against a 500 ms double-click time.
      /// After a release the stored time is DateTime.MinValue's ticks, so the elapsed time is huge
      /// and the check fails until the next click.
      /// </summary>
      protected bool EditControlHasBeenClickedQuickly()
      {
         long elapsedMilliseconds = (DateTime.Now.Ticks - virtualControlLastClickTime) / 10000;

         return elapsedMilliseconds < SystemInformation.DoubleClickTime;
      }

      /// <summary>
      /// The virtual parent chooses the target; isBack selects the previous control instead of the
      /// next.
      /// </summary>
      protected void FocusOnNextControl(bool isBack)
      {
         VirtualParent.SetFocusOnNextControl(this, isBack);
      }

      /// <summary>
      /// Called after the panel has been placed and added to the parent; the returned control is
      /// then docked into the panel and wired, and the subclass may reposition the panel itself.
      /// </summary>
      protected abstract Control CreateEditControl(PanelControl panel);

      protected virtual void ReleaseEditControl() { }

      /// <summary>
      /// Requires a live editor; OnLostFocus calls it before releasing the editor for that reason.
      /// </summary>
      protected virtual void SetValueFromEditControl()
      {
         Text = _editControl.Text;
      }

      /// <summary>
      /// Any previous editor is torn down first, so each control holds at most one editor. The old
      /// KeepEditFocus value is restored in finally, so a caller already moving focus keeps its
      /// suppression and an exception from Focus cannot leave it raised.
      /// </summary>
      private void SetEditFocus()
      {
         ReleaseEditControlProperties();

         SetEditControlProperties();

         bool isFocusOnNextControlInProgress = KeepEditFocus;

         try
         {
            KeepEditFocus = true;

            _editControl.Focus();
         }
         finally
         {
            KeepEditFocus = isFocusOnNextControlInProgress;
         }

         if (GotFocus != null)
         {
            GotFocus(this, EventArgs.Empty);
         }
      }

      /// <summary>
      /// Order matters: the value is read from the editor before ReleaseEditControlProperties
      /// disposes it, and Validated is raised only after the editor is gone. A read-only control or
      /// unchanged text takes the discard path instead.
      /// </summary>
      private void OnLostFocus()
      {
         if (ReadOnly || !editTextHasChanged)
         {
            OnDiscardValue();

            return;
         }

         if (_editControl != null)
         {
            SetValueFromEditControl();

            ReleaseEditControlProperties();

            OnValidated(EventArgs.Empty);

            if (LostFocus != null)
            {
               LostFocus(this, EventArgs.Empty);
            }
         }
      }

      /// <summary>
      /// Releases the editor without copying its text; LostFocus is still raised, as on the commit
      /// path.
      /// </summary>
      private void OnDiscardValue()
      {
         ReleaseEditControlProperties();

         if (LostFocus != null)
         {
            LostFocus(this, EventArgs.Empty);
         }
      }

      /// <summary>
      /// Builds the host panel at the client-area position, adds it to the virtual parent, lets the
      /// subclass create the editor, and then applies shared appearance and event wiring.
      /// </summary>
      private void SetEditControlProperties()
      {
         Point location = GetContainerLocation();

         Size size = GetContainerSize();

         var PanelControl = new PanelControl();

         PanelControl.Location = location;

         PanelControl.Size = size;

         PanelControl.Margin = Padding.Empty;

         PanelControl.Padding = Padding.Empty;

         PanelControl.BorderStyle = BorderStyles.NoBorder;

         PanelControl.ForeColor = ForeColor;

         PanelControl.BackColor = BackColor;

         PanelControl.AutoScroll = false;

         this.PanelControl = PanelControl;

         VirtualParent.AddControl(PanelControl);

         PanelControl.Location = location;

         PanelControl.Size = size;

         _editControl = CreateEditControl(PanelControl);

         PanelControl.Controls.Add(_editControl);

         _editControl.Dock = DockStyle.Fill;

         _editControl.Margin = Padding.Empty;

         _editControl.Padding = Padding.Empty;

         _editControl.ContextMenuStrip = ContextMenuStrip ?? new ContextMenuStrip();   // Needed to suppress the Cut-Copy context menu!

         _editControl.Tag = this;

         _editControl.ForeColor = ForeColor;

         // When the DPI correction differs from 1 the font size is divided by it, e.g. a 9-point
         // font with a factor of 1.5 becomes 6 points.
         float scaleFactor = ControlHelper.GetDpiCorrectionFromInitial(_editControl);

         if (scaleFactor == 1.0f)
         {
            _editControl.Font = Font;
         }
         else
         {
            _editControl.Font = new Font(Font.FontFamily, Font.Size / scaleFactor);
         }

         _editControl.BackColor = Color.Transparent;

         // y starts at the offset that aligns one line of text to TextAlign (top stays 0), then
         // per-editor and per-theme pixel nudges are added. Example, TextEdit with border,
         // MiddleLeft, light theme, DPI factor 1, Height 24, text height 15: y = 9/2 = 4, fY = -2
         // - 1 = -3, fX = -1, so the editor sits at (-1, 1), Width - 1 wide and 24 - 1 + 2 = 25
         // tall.
         if (AllowVerticalAlign)
         {
            int textHeight = TextRenderer.MeasureText("|", Font).Height ;   // Notice pipe symbol!

            int x = 0, y = 0;

            switch (TextAlign)
            {
               case ContentAlignment.MiddleLeft :
               case ContentAlignment.MiddleCenter :
               case ContentAlignment.MiddleRight :
                  y = (Height - textHeight) / 2;

                  break;

               case ContentAlignment.BottomLeft :
               case ContentAlignment.BottomCenter :
               case ContentAlignment.BottomRight :
                  y = Height - textHeight;

                  break;
            }

            bool needsBorder = this.BorderStyle != BorderStyle.None;

            float fY = 0.0f, fX = 0.0f;

            // MemoEdit is tested before TextEdit because a DevExpress MemoEdit is also a TextEdit,
            // so this order picks the memo-specific offsets.
            if (_editControl is MemoEdit)
            {
               fY = -2f;

               switch (TextAlign)
               {
                  case ContentAlignment.TopLeft:
                  case ContentAlignment.TopCenter :
                  case ContentAlignment.TopRight:
                     fY += needsBorder ? 1 : 0;

                     break;

                  case ContentAlignment.BottomLeft:
                  case ContentAlignment.BottomCenter :
                  case ContentAlignment.BottomRight:
                     fY -= needsBorder ? 2 : 1;

                     break;
               }

               if (ThemeHelper.CurrentTheme == ThemeStyle.DarkGray || ThemeHelper.CurrentTheme == ThemeStyle.DarkBlue)
               {
                  fY -= 2;

                  switch (TextAlign)
                  {
                     case ContentAlignment.TopLeft:
                     case ContentAlignment.MiddleLeft:
                     case ContentAlignment.BottomLeft:
                        fX--;

                        break;

                     case ContentAlignment.TopRight:
                     case ContentAlignment.MiddleRight:
                     case ContentAlignment.BottomRight:
                        fX += needsBorder ? 2 : 3;

                        break;
                  }
               }
            }
            else if (_editControl is TextEdit)
            {
               fY -= 2;

               switch (TextAlign)
               {
                  case ContentAlignment.TopLeft:
                  case ContentAlignment.TopCenter :
                  case ContentAlignment.TopRight:
                     fY += needsBorder ? 1 : 0;

                     break;

                  case ContentAlignment.BottomLeft:
                  case ContentAlignment.BottomCenter :
                  case ContentAlignment.BottomRight:
                     fY -= needsBorder ? 2 : 1;

                     break;
               }

               switch (TextAlign)
               {
                  case ContentAlignment.TopLeft:
                  case ContentAlignment.MiddleLeft:
                  case ContentAlignment.BottomLeft:
                     fX--;

                     break;

                  case ContentAlignment.TopRight:
                  case ContentAlignment.MiddleRight:
                  case ContentAlignment.BottomRight:
                     fX += needsBorder ? 1 : 2;

                     break;
               }

               if (ThemeHelper.CurrentTheme == ThemeStyle.DarkGray || ThemeHelper.CurrentTheme == ThemeStyle.DarkBlue)
               {
                  fY -= 2;

                  switch (TextAlign)
                  {
                     case ContentAlignment.TopLeft:
                     case ContentAlignment.MiddleLeft:
                     case ContentAlignment.BottomLeft:
                        fX--;

                        break;
                  }
               }
            }

            // The nudges are scaled by the DPI correction, but the border adjustment is subtracted
            // after scaling, so it stays one pixel.
            float dpiCorrection = ControlHelper.GetDpiCorrection(_editControl);

            fY *= dpiCorrection;

            fY -= needsBorder ? 1 : 0;

            fX *= dpiCorrection;

            y += (int) Math.Round(fY);

            x += (int) Math.Round(fX);

            _editControl.Dock = DockStyle.None;   // Needed to avoid 'out of range' error where calling SetBounds

            _editControl.AutoSize = false;

            _editControl.Top = y;

            _editControl.Left = x;

            _editControl.Width = Width - (needsBorder ? 1 : 0);

            _editControl.Height = (int) (Height - y + 2 * dpiCorrection);   // Shorter on the normal edit control
         }

         // Handlers are attached only after the subclass has filled the editor, so its setup
         // raises no TextChanged here, and the change flag is cleared so each session starts
         // unchanged.
         _editControl.GotFocus += EditControl_GotFocus;
         _editControl.LostFocus += EditControl_LostFocus;

         _editControl.KeyDown += EditControl_KeyDown;
         _editControl.KeyUp += EditControl_KeyUp;
         _editControl.KeyPress += EditControl_KeyPress;

         _editControl.MouseDown += EditControl_MouseDown;
         _editControl.MouseUp += EditControl_MouseUp;

         _editControl.Validated += EditControl_Validated;

         _editControl.PreviewKeyDown += EditControl_PreviewKeyDown;
         _editControl.TextChanged += EditControl_TextChanged;

         _editControl.Click += EditControl_Click;
         _editControl.DoubleClick += EditControl_DoubleClick;

         Resize += VirtualEditable_Resize;
         LocationChanged += VirtualEditable_LocationChanged;

         editTextHasChanged = false;
      }

      /// <summary>
      /// Adds the parent's scroll position to Location, then half the border thickness: a 100x24
      /// control with a 98x22 client area is shifted by (1, 1).
      /// </summary>
      private Point GetContainerLocation()
      {
         Size borderSize = Size - ClientSize;   // Needed to center the Edit control within the host control

         Point location = Location;

         Point position = VirtualParent.ScrollPosition;

         location.X += position.X;
         location.Y += position.Y;

         if (borderSize != Size.Empty)
         {
            location.X += borderSize.Width / 2;
            location.Y += borderSize.Height / 2;
         }

         return location;
      }

      private Size GetContainerSize()
      {
         return ClientSize;
      }

      /// <summary>
      /// Does nothing without an editor. The field is cleared before the control is removed and
      /// disposed, so IsEditing and Focused already report false and a reentrant call returns at
      /// once. The click time is reset so a later focus or click is not treated as quick.
      /// </summary>
      private void ReleaseEditControlProperties()
      {
         if (_editControl != null)
         {
            _editControl.GotFocus -= EditControl_GotFocus;
            _editControl.LostFocus -= EditControl_LostFocus;

            _editControl.KeyDown -= EditControl_KeyDown;
            _editControl.KeyUp -= EditControl_KeyUp;
            _editControl.KeyPress -= EditControl_KeyPress;

            _editControl.MouseDown -= EditControl_MouseDown;
            _editControl.MouseUp -= EditControl_MouseUp;

            _editControl.Validated -= EditControl_Validated;

            _editControl.PreviewKeyDown -= EditControl_PreviewKeyDown;
            _editControl.TextChanged -= EditControl_TextChanged;

            _editControl.Click -= EditControl_Click;
            _editControl.DoubleClick -= EditControl_DoubleClick;

            ReleaseEditControl();

            if (PanelControl != null)
            {
               Control control = _editControl;

               _editControl = null;

               PanelControl.Controls.Remove(control);

               if (VirtualParent != null)
               {
                  VirtualParent.RemoveControl(PanelControl);
               }

               control.ContextMenuStrip = null;

               control.Dispose();

               PanelControl = null;
            }

            Resize -= VirtualEditable_Resize;

            LocationChanged -= VirtualEditable_LocationChanged;

            editTextHasChanged = false;

            virtualControlLastClickTime = DateTime.MinValue.Ticks;
         }
      }

      private void EditControl_GotFocus(object sender, EventArgs e)
      {

      }

      /// <summary>
      /// Ignored while KeepEditFocus is raised, so deliberate focus moves do not end the edit.
      /// </summary>
      private void EditControl_LostFocus(object sender, EventArgs e)
      {
         if (isFocusOnNextControlInProgress) return;

         OnLostFocus();
      }

      /// <summary>
      /// Tab commits the edit and moves focus, backward with Shift; Escape discards it. Both are
      /// marked handled and suppressed so the editor never processes them, and other keys are
      /// forwarded to this control's KeyDown.
      /// </summary>
      private void EditControl_KeyDown(object sender, KeyEventArgs e)
      {
         if (e.KeyCode == Keys.Tab || e.KeyCode == Keys.Escape)
         {
            e.Handled = true;

            e.SuppressKeyPress = true;   // Stop the 'ding' sound?

            if (e.KeyCode == Keys.Tab)
            {
               OnLostFocus();

               FocusOnNextControl(e.Shift);

               return;
            }

            OnDiscardValue();
         }
         else
         {
            OnKeyDown(e);
         }
      }

      private void EditControl_KeyUp(object sender, KeyEventArgs e)
      {
         OnKeyUp(e);
      }

      private void EditControl_KeyPress(object sender, KeyPressEventArgs e)
      {
         // The Enter flag is cleared on every key press, so it only applies to the text change
         // from the Enter just pressed. Tab and Escape are handled here as in KeyDown; Shift is
         // read from ModifierKeys because KeyPress carries no modifiers.
         isVerticalControlEnterKeyPressed = false;

         if (e.KeyChar == '\t')
         {
            OnLostFocus();

            FocusOnNextControl(ModifierKeys.HasFlag(Keys.Shift));

            return;
         }

         if (e.KeyChar == (char) Keys.Escape)
         {
            OnDiscardValue();

            return;
         }

         // In a multiline control Enter is not forwarded; the flag tells EditControl_TextChanged
         // to commit the new text at once.
         if (e.KeyChar == '\r' && AllowMultiline)   // Enter pressed
         {
            isVerticalControlEnterKeyPressed = true;

            return;
         }

         OnKeyPress(e);
      }

      private void EditControl_MouseDown(object sender, MouseEventArgs e)
      {
         OnMouseDown(e);
      }

      private void EditControl_MouseUp(object sender, MouseEventArgs e)
      {
         OnMouseUp(e);
      }

      /// <summary>
      /// The first click of a pair lands on the painted surface and creates the editor, so a click
      /// on the editor within the double-click time of it is raised as a double click.
      /// </summary>
      private void EditControl_Click(object sender, EventArgs e)
      {
         if (EditControlHasBeenClickedQuickly())
         {
            OnDoubleClick(e);
         }
      }

      private void EditControl_DoubleClick(object sender, EventArgs e)
      {
         OnDoubleClick(e);
      }

      private void EditControl_Validated(object sender, EventArgs e)
      {
         OnLostFocus();
      }

      /// <summary>
      /// Marking Tab and Escape as input keys makes them reach KeyDown instead of being used for
      /// dialog navigation.
      /// </summary>
      private void EditControl_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
      {
         if (e.KeyCode == Keys.Tab || e.KeyCode == Keys.Escape)
         {
            e.IsInputKey = true;
         }
      }

      /// <summary>
      /// After Enter in a multiline control the change is committed at once and the flag cleared,
      /// so a later focus loss with no further typing discards instead of committing again; any
      /// other change just sets the flag.
      /// </summary>
      private void EditControl_TextChanged(object sender, EventArgs e)
      {
         if (isVerticalControlEnterKeyPressed)
         {
            SetValueFromEditControl();

            OnValidated(EventArgs.Empty);

            editTextHasChanged = false;

            isVerticalControlEnterKeyPressed = false;

            return;
         }

         editTextHasChanged = true;
      }

      private void VirtualEditable_Click(object sender, EventArgs e)
      {
         virtualControlLastClickTime = DateTime.Now.Ticks;

         VirtualControlClicked();
      }

      /// <summary>
      /// Hiding the control ends editing without committing.
      /// </summary>
      private void VirtualEditable_VisibleChanged(object sender, EventArgs e)
      {
         if (!Visible)
         {
            OnDiscardValue();
         }
      }

      private void VirtualEditable_Resize(object sender, EventArgs e)
      {
         AdjustControlSize();
      }

      private void VirtualEditable_LocationChanged(object sender, EventArgs e)
      {
         AdjustControlSize();
      }

      /// <summary>
      /// Keeps the panel over the client area when the control moves or resizes, using the base
      /// placement even where a subclass placed the panel itself; does nothing while not editing.
      /// </summary>
      private void AdjustControlSize()
      {
         if (PanelControl != null)
         {
            Point location = GetContainerLocation();

            PanelControl.Location = location;

            PanelControl.Size = ClientSize;
         }
      }

      private bool editTextHasChanged, isVerticalControlEnterKeyPressed;

      private long virtualControlLastClickTime;   // As tick units

      private PanelControl PanelControl;

      /// <summary>
      /// The live editor, or null when not editing; subclasses cast it to reach their own editor
      /// type.
      /// </summary>
      protected Control _editControl;

      private bool isFocusOnNextControlInProgress;

      private readonly bool 
         allowVerticalAlign = false, allowMultiline = false;
   }
}
