/*
 * Static WinForms and DevExpress helpers: drop-down and popup sizing from measured text,
 * owner-draw and redraw helpers, control-tree searches, DPI scale factors, reflection-based
 * validation, alignment and colour conversions, and queries of GUI resource counts and registry
 * quotas. The reflected validation methods and the starting DPI factor are taken once in the
 * static constructor and shared by every call. The two quota properties read the registry lazily
 * on first use. ActivateMenuValidation walks a form's control tree, subscribing or unsubscribing
 * the main view's validation handler on tool strips and DevExpress bar managers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Atom.Core;
using Atom.Mvp.Form.Lib.Mainform;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;

namespace Atom.Mvp.Form.Controls
{
    public static class ControlHelper
    {
        /// <summary>
        /// Returns the Win32 count of GUI objects held by a process; the flag chooses which kind,
        /// as the two count methods below use it.
        /// </summary>
        [DllImport("User32", EntryPoint = "GetGuiResources")]
        public static extern int GetGuiResources(IntPtr hProcess, int uiFlags);

        /// <summary>
        /// These are the protected Control.OnValidating and OnValidated methods, looked up once so
        /// Validate can raise both events from outside the control.
        /// </summary>
        private static readonly MethodInfo validatingMethod;
        private static readonly MethodInfo validatedMethod;
        /// <summary>
        /// Holds the DPI scale factor seen by a temporary control at type initialisation;
        /// GetDpiCorrectionFromInitial divides by it.
        /// </summary>
        private static readonly float dpiCorrectionInitial;
        /// <summary>
        /// These are cached quotas in which 0 means not read yet, so a quota that reads as 0 is
        /// fetched again on every access.
        /// </summary>
        private static int gdiLimit;
        private static int userLimit;

        static ControlHelper()
        {
            validatingMethod = typeof(Control).GetMethod("OnValidating", BindingFlags.Instance | BindingFlags.NonPublic);
            validatedMethod = typeof(Control).GetMethod("OnValidated", BindingFlags.Instance | BindingFlags.NonPublic);
            // The throwaway control is disposed right after its factor is read; only the number is
            // kept.
            using var resource = new Control();
            dpiCorrectionInitial = resource.GetDpiCorrection();
        }

        public static int GuiResourcesGDILimit
        {
            get
            {
                if (gdiLimit == 0)
                {
                    gdiLimit = GetGuiResourcesGDILimit();
                }
                return gdiLimit;
            }
        }

        public static int GuiResourcesUSERLimit
        {
            get
            {
                if (userLimit == 0)
                {
                    userLimit = GetGuiResourcesUSERLimit();
                }
                return userLimit;
            }
        }

        public static void ResizeDropDownWidth(ComboBox cb)
        {
            if (cb == null || cb.Items == null || cb.Items.Count == 0)
            {
                return;
            }
            var textCollection = new List<string>(cb.Items.Count);
            foreach (var item in cb.Items)
            {
                if (item != null)
                {
                    textCollection.Add(item.ToString());
                }
            }
            // Sets the width to the widest item text plus 40 pixels of margin; for example, a
            // widest item of 120 pixels gives a 160-pixel drop-down. Null items are skipped, and
            // an empty list leaves the width unchanged.
            cb.DropDownWidth = CalculateBestWidth(textCollection, cb.Font) + 40;
        }

        public static void ResizeDropDownWidth(ComboBoxEdit cb)
        {
            if (cb == null || cb.Properties.Items == null || cb.Properties.Items.Count == 0)
            {
                return;
            }
            var textCollection = new List<string>(cb.Properties.Items.Count);
            foreach (var item in cb.Properties.Items)
            {
                if (item != null)
                {
                    textCollection.Add(item.ToString());
                }
            }
            // Applies the same sizing to the DevExpress editor's popup width, keeping the popup
            // height.
            cb.Properties.PopupFormSize = new Size(CalculateBestWidth(textCollection, cb.Font) + 40, cb.Properties.PopupFormSize.Height);
        }

        /// <summary>
        /// Returns the largest TextRenderer width, in pixels and in the given font, of the non-null
        /// strings, or 0 when none is measured.
        /// </summary>
        public static int CalculateBestWidth(IEnumerable<string> textCollection, Font font)
        {
            if (textCollection.IsNullOrEmpty())
            {
                return 0;
            }
            var maxWidth = 0;
            int width = 0;
            foreach (var item in textCollection)
            {
                if (item == null)
                {
                    continue;
                }
                width = TextRenderer.MeasureText(item, font).Width;
                if (width > maxWidth)
                {
                    maxWidth = width;
                }
            }
            return maxWidth;
        }

        /// <summary>
        /// Paints the state background, then the image scaled to size by size pixels at the item's
        /// top-left corner, then the text shifted right by size pixels in the item's fore colour,
        /// and finally the focus rectangle.
        /// </summary>
        public static void DrawImageItem(this ComboBox control, string text, DrawItemEventArgs e, Image img, int size = 16)
        {
            e.DrawBackground();

            if (img != null)
            {
                e.Graphics.DrawImage(img, e.Bounds.X, e.Bounds.Y, size, size);
            }

            using (var textBrush = new SolidBrush(e.ForeColor))
            {
                e.Graphics.DrawString(text ?? string.Empty, control.Font, textBrush, new RectangleF(e.Bounds.X + size, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height));
                e.DrawFocusRectangle();
            }
        }

        
        public static void SetDoubleBuffered<T>(this T control) where T : Control
        {
            // DoubleBuffered is protected, so it is set through reflection, looked up on the
            // static type T.
            typeof(T).InvokeMember("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty, null, control, new object[]{
                true
            });
        }

        public static void SuspendDrawing(this Control control)
        {
            // Hidden controls are left alone. The handle is read on the UI thread through Invoke
            // when the call comes from another thread.
            if (!control.Visible)
            {
                return;
            }
            var num = IntPtr.Zero;
            if (control.InvokeRequired)
            {
                control.Invoke((System.Windows.Forms.MethodInvoker)delegate
                {
                    num = control.Handle;
                });
            }
            else
            {
                num = control.Handle;
            }
            // Passes message 0x000B with wParam 0 straight to the default window procedure.
            // ResumeDrawing sends the same message with wParam 1, so calls are paired around a
            // batch of changes.
            var m = Message.Create(num, 0x000B, IntPtr.Zero, IntPtr.Zero);
            NativeWindow.FromHandle(num).DefWndProc(ref m);
        }

        public static void ResumeDrawing(this Control control)
        {
            if (!control.Visible)
            {
                return;
            }
            var num = IntPtr.Zero;
            if (control.InvokeRequired)
            {
                control.Invoke((System.Windows.Forms.MethodInvoker)delegate
                {
                    num = control.Handle;
                });
            }
            else
            {
                num = control.Handle;
            }
            var wParam = new IntPtr(1);
            var m = Message.Create(num, 0x000B, wParam, IntPtr.Zero);
            NativeWindow.FromHandle(num).DefWndProc(ref m);
            // Invalidate then schedules a repaint of the whole control.
            control.Invalidate();
        }

        public static void AutoFillLabel(Label label, string largeText, string smallText)
        {
            if (label == null)
            {
                return;
            }
            // Shows largeText only if the label is strictly wider than the measured text; for
            // example, a 200-pixel label with 150-pixel text shows it, while equal widths fall
            // back to smallText.
            var preferredWidth = label.CreateGraphics().MeasureString(largeText, label.Font);
            if (label.Width > preferredWidth.Width)
            {
                label.Text = largeText;
                return;
            }
            label.Text = smallText;
        }

        /// <summary>
        /// Searches depth-first, returning the control itself when it is a T, or else the first
        /// match in child order. Once t is set, ??= no longer evaluates the recursive call, so
        /// later siblings are not searched.
        /// </summary>
        public static T FindToolStrip<T>(Control control) where T : Control
        {
            if (control == null)
            {
                return null;
            }
            if (control is T t1)
            {
                return t1;
            }
            T t = null;
            foreach (Control child in control.Controls)
            {
                t ??= FindToolStrip<T>(child);
            }
            return t;
        }

        /// <summary>
        /// Compares same-size bitmaps pixel by pixel with GetPixel, stopping at the first differing
        /// colour. A size mismatch returns false without reading any pixels.
        /// </summary>
        public static bool BitmapsAreEqual(Bitmap bmp1, Bitmap bmp2)
        {
            if (!bmp1.Size.Equals(bmp2.Size))
            {
                return false;
            }

            for (var x = 0; x < bmp1.Width; x++)
            {

                for (var y = 0; y < bmp1.Height; y++)
                {

                    if (bmp1.GetPixel(x, y) != bmp2.GetPixel(x, y))
                    {
                        return false;
                    }

                }

            }

            return true;
        }

        public static int GetGuiResourcesGDICount()
        {
            return GetGuiResources(Process.GetCurrentProcess().Handle, 0);
        }

        public static int GetGuiResourcesUserCount()
        {
            return GetGuiResources(Process.GetCurrentProcess().Handle, 1);
        }

        /// <summary>
        /// Reads the per-process quota from the local machine's Windows NT registry key, converts
        /// it with Convert.ToInt32, and falls back to 10000 when the value is missing.
        /// </summary>
        public static int GetGuiResourcesGDILimit()
        {
            var value = RegistryHelper.ReadRegistry(Microsoft.Win32.RegistryHive.LocalMachine, @"Software\Microsoft\Windows NT\CurrentVersion\Windows", "GDIProcessHandleQuota");
            return value is not null ? Convert.ToInt32(value) : 10000;
        }

        public static int GetGuiResourcesUSERLimit()
        {
            var value = RegistryHelper.ReadRegistry(Microsoft.Win32.RegistryHive.LocalMachine, @"Software\Microsoft\Windows NT\CurrentVersion\Windows", "USERProcessHandleQuota");
            return value is not null ? Convert.ToInt32(value) : 10000;
        }

        [Obsolete("Utiliser DeviceDPi du .NetFramework à la place")]
        public static float GetDpi(this Control control)
        {
            using var graphics = control.CreateGraphics();
            return Math.Max(graphics.DpiX, graphics.DpiY);
        }

        public static (float x, float y) GetDpiXY(this Control control)
        {
            using var graphics = control.CreateGraphics();
            return (graphics.DpiX, graphics.DpiY);
        }

        /// <summary>
        /// Gives the scale factor relative to 96 DPI; for example, 120 DPI gives 1.25 and 144 DPI
        /// gives 1.5.
        /// </summary>
        public static float GetDpiCorrection(this Control control)
        {
            return control.GetDeviceDpi() / 96f;
        }

        /// <summary>
        /// Control.DeviceDpi (.NET Framework 4.7) is missing from Mono's WinForms, which does not
        /// scale for DPI: there the 96 DPI baseline stands in.
        /// </summary>
        public static int GetDeviceDpi(this Control control)
        {
            try
            {
                return ReadDeviceDpi(control);
            }
            catch (MissingMethodException)
            {
                return 96;
            }
        }

        /// <summary>
        /// Kept out of line so that a runtime lacking DeviceDpi throws MissingMethodException when
        /// this method is compiled. That happens at the call inside GetDeviceDpi's try block, where
        /// the exception is caught.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int ReadDeviceDpi(Control control) => control.DeviceDpi;

        /// <summary>
        /// Divides the current factor by the factor captured at start-up; for example, 1.5 now
        /// against 1.0 initially gives 1.5.
        /// </summary>
        public static float GetDpiCorrectionFromInitial(this Control control)
        {
            return control.GetDpiCorrection() / dpiCorrectionInitial;
        }

        /// <summary>
        /// Scales a pixel value by the control's factor and rounds with Math.Round's default
        /// to-even rule. For example, 16 at 1.25 gives 20, and 10 at 1.25 gives 12.5, which rounds
        /// to 12.
        /// </summary>
        public static int GetDpiCorrected(this Control control, int value)
        {
            return (int)Math.Round(value * control.GetDpiCorrection());
        }

        /// <summary>
        /// Uses the same rounding, but with the factor passed as dpi; the control is not consulted.
        /// </summary>
        public static int GetDpiCorrected(this Control control, int value, float dpi)
        {
            return (int)Math.Round(value * dpi);
        }

        /// <summary>
        /// Raises Validating with a fresh CancelEventArgs. If any handler sets Cancel, it returns
        /// false and Validated is not raised; otherwise it raises Validated and returns true.
        /// </summary>
        public static bool Validate(this Control control)
        {
            var cancelEventArgs = new CancelEventArgs();
            validatingMethod.Invoke(control, new object[]{
                cancelEventArgs
            });
            if (cancelEventArgs.Cancel)
            {
                return false;
            }
            validatedMethod.Invoke(control, new object[]{
                EventArgs.Empty
            });
            return true;
        }

        public static System.Drawing.Rectangle GetRectangle(System.Drawing.Point p1, System.Drawing.Point p2)
        {
            // Normalises two corners into a rectangle; for example, (10,5) and (4,20) give X 4, Y
            // 5, width 6 and height 15.
            return new System.Drawing.Rectangle(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y), Math.Abs(p1.X - p2.X), Math.Abs(p1.Y - p2.Y));
        }
        
        /// <summary>
        /// Scans only the form's direct children. Tool strips get the main view's handler attached
        /// or detached on ItemClicked, and the remaining controls are handed to the control
        /// overload, which searches deeper.
        /// </summary>
        public static void ActivateMenuValidation(System.Windows.Forms.Form form, IViewWinMain mainform, bool activate)
        {
            if (form == null || mainform == null)
            {
                return;
            }
            foreach (var ctrl in form.Controls)
            {
                if (ctrl is ToolStrip toolStrip)
                {
                    if (activate)
                    {
                        toolStrip.ItemClicked += new ToolStripItemClickedEventHandler(mainform.MenuOrToolStripRunValidation);
                    }
                    else
                    {
                        toolStrip.ItemClicked -= new ToolStripItemClickedEventHandler(mainform.MenuOrToolStripRunValidation);
                    }
                }
                else
                {
                    if (ctrl is MenuStrip menuStrip)
                    {
                        if (activate)
                        {
                            menuStrip.MenuActivate += new EventHandler(mainform.MenuOrToolStripRunValidation);
                        }
                        else
                        {
                            menuStrip.MenuActivate -= new EventHandler(mainform.MenuOrToolStripRunValidation);
                        }
                    }
                    else
                    {
                        ActivateMenuValidation(mainform, ctrl as Control, activate);
                    }
                }
            }
        }
        
        /// <summary>
        /// Applies the same per-child handling one level down, recursing into children that are not
        /// tool strips; tool strips themselves are not searched inside.
        /// </summary>
        public static void ActivateMenuValidation(IViewWinMain mainform, Control ctrl, bool activate)
        {
            if (ctrl == null || mainform == null)
            {
                return;
            }
            foreach (var cctrl in ctrl.Controls)
            {
                if (cctrl is ToolStrip toolStrip)
                {
                    if (activate)
                    {
                        toolStrip.ItemClicked += new ToolStripItemClickedEventHandler(mainform.MenuOrToolStripRunValidation);
                    }
                    else
                    {
                        toolStrip.ItemClicked -= new ToolStripItemClickedEventHandler(mainform.MenuOrToolStripRunValidation);
                    }
                }
                else
                {
                    if (cctrl is MenuStrip menuStrip)
                    {
                        if (activate)
                        {
                            menuStrip.MenuActivate += new EventHandler(mainform.MenuOrToolStripRunValidation);
                        }
                        else
                        {
                            menuStrip.MenuActivate -= new EventHandler(mainform.MenuOrToolStripRunValidation);
                        }
                    }
                    else
                    {
                        ActivateMenuValidation(mainform, cctrl as Control, activate);
                    }
                }
            }
            // DevExpress BarManager
            var barManagers = FindChildBarManager(ctrl);
            // Bar managers are looked up from this control's whole subtree at every level of
            // recursion, so the same manager can be reached more than once.
            if (barManagers is not null)
            {
                foreach (var barManager in barManagers)
                {
                    ActivateMenuValidation(mainform, barManager, activate); 
                }
            }
        }

        public static void ActivateMenuValidation(IViewWinMain mainform, BarManager barManager, bool activate)
        {
            if (barManager == null || mainform == null)
            {
                return;
            }
            // Removing before adding leaves a single subscription of this handler, however many
            // times activation reaches the same manager. Removing a handler that is not attached
            // does nothing.
            if (activate)
            {
                barManager.ItemPress -= new ItemClickEventHandler(mainform.MenuOrToolStripRunValidation);
                barManager.ItemPress += new ItemClickEventHandler(mainform.MenuOrToolStripRunValidation);
            }
            else
            {
                barManager.ItemPress -= new ItemClickEventHandler(mainform.MenuOrToolStripRunValidation);
            }
        }

        public static HorizontalAlignment ConvertToHorizontalAlignment(ContentAlignment alignment)
        {
            // Drops the row part of the alignment and keeps only its column; values outside the
            // nine listed map to Center.
            switch (alignment)
            {
                case ContentAlignment.TopRight:
                case ContentAlignment.BottomRight:
                case ContentAlignment.MiddleRight:
                    return HorizontalAlignment.Right;
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    return HorizontalAlignment.Center;
                case ContentAlignment.TopLeft:
                case ContentAlignment.BottomLeft:
                case ContentAlignment.MiddleLeft:
                    return HorizontalAlignment.Left;
                default:
                    return HorizontalAlignment.Center;
            }
        }
        
        /// <summary>
        /// Maps to the top row, while ConvertToContentMiddleAlignment below maps to the middle row;
        /// unlisted values give the centre.
        /// </summary>
        public static ContentAlignment ConvertToContentAlignment(HorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case HorizontalAlignment.Left: return ContentAlignment.TopLeft;
                case HorizontalAlignment.Center: return ContentAlignment.TopCenter;
                case HorizontalAlignment.Right: return ContentAlignment.TopRight;
                default: return ContentAlignment.TopCenter;
            }
        }
        
        public static ContentAlignment ConvertToContentMiddleAlignment(HorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case HorizontalAlignment.Left: return ContentAlignment.MiddleLeft;
                case HorizontalAlignment.Center: return ContentAlignment.MiddleCenter;
                case HorizontalAlignment.Right: return ContentAlignment.MiddleRight;
                default: return ContentAlignment.MiddleCenter;
            }
        }

        /// <summary>
        /// Walks the whole subtree depth-first, collecting the manager of each DevExpress links
        /// control. The Contains checks keep each manager once, even when several bars or nested
        /// levels share it.
        /// </summary>
        public static IEnumerable<BarManager> FindChildBarManager(Control control)
        {
            var controls = new List<BarManager>();
            if (control is not null)
            {
                foreach (Control cControl in control.Controls)
                {
                    if (cControl is DevExpress.XtraBars.Controls.CustomLinksControl linksControl && linksControl.Manager is not null 
                        && !controls.Contains(linksControl.Manager))
                    {
                        controls.Add(linksControl.Manager);
                    }
                    foreach (var barManager in FindChildBarManager(cControl))
                    {
                        if (!controls.Contains(barManager))
                        {
                            controls.Add(barManager);
                        }
                    }
                }
            }
            return controls;
        }

        /// <summary>
        /// Searches depth-first, listing a parent before its descendants. A matching control is
        /// still searched inside, so nested matches are all returned.
        /// </summary>
        public static List<T> FindChildControls<T>(Control control) where T : Control
        {
            var controls = new List<T>();
            if (control is not null)
            {
                foreach (Control cControl in control.Controls)
                {
                    if (cControl is T cControlT)
                    {
                        controls.Add(cControlT);    
                    }
                   controls.AddRange(FindChildControls<T>(cControl));
                }
            }
            return controls;
        }

        public static Color ChangeColorBrightness(Color color, float correctionFactor)
        {
            float red = color.R;
            float green = color.G;
            float blue = color.B;

            // Negative factors scale every channel toward black; for example, red 100 with -0.2
            // gives 80. Positive factors move each channel that fraction of the way to 255; for
            // example, red 100 with 0.5 gives 177.5, truncated to 177. Alpha is kept. Factors
            // outside -1 to 1 give channels outside 0 to 255, which Color.FromArgb rejects with
            // ArgumentException.
            if (correctionFactor < 0)
            {
                correctionFactor = 1 + correctionFactor;
                red *= correctionFactor;
                green *= correctionFactor;
                blue *= correctionFactor;
            }
            else
            {
                red = (255 - red) * correctionFactor + red;
                green = (255 - green) * correctionFactor + green;
                blue = (255 - blue) * correctionFactor + blue;
            }

            return Color.FromArgb(color.A, (int) red, (int) green, (int) blue);
        }

        [DllImport("user32.dll")]
        public static extern IntPtr WindowFromPoint(Point point);

        /// <summary>
        /// Finds the window under a screen point and returns its WinForms Control. It returns null
        /// when there is no window or when the handle belongs to no Control in this process.
        /// </summary>
        public static Control GetTopControlAtPoint(Point point)
        {
            IntPtr hWnd = WindowFromPoint(point);
            if (hWnd != IntPtr.Zero)
            {
                return Control.FromHandle(hWnd);
            }
            return null;
        }
    }
}
