using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout.Utils;

namespace Atom.Mvp.Form.Helpers
{
    public static class DxControlHelper
    {
        /// <summary>
        /// Convert BorderStyle from netframework to DX framework.
        /// </summary>
        /// <param name="borderStyle"></param>
        public static BorderStyles GetDxBorderStyle(BorderStyle borderStyle)
        {
            switch (borderStyle)
            {
                case BorderStyle.None:
                {
                    return BorderStyles.NoBorder;
                }
                case BorderStyle.FixedSingle:
                {
                    return BorderStyles.Simple;
                }
                case BorderStyle.Fixed3D:
                {
                    return BorderStyles.Style3D;
                }
                default:
                {
                    return BorderStyles.NoBorder;
                }
            }
        }
        
        /// <summary>
        /// Converts a <see cref="ContentAlignment"/> value to its corresponding <see cref="HorzAlignment"/> equivalent.
        /// </summary>
        /// <param name="alignment">The <see cref="ContentAlignment"/> value to be converted.</param>
        /// <returns>A <see cref="HorzAlignment"/> value that corresponds to the provided <see cref="ContentAlignment"/> value.
        /// Returns <see cref="HorzAlignment.Near"/> for left-aligned values, <see cref="HorzAlignment.Far"/> for right-aligned values, 
        /// and <see cref="HorzAlignment.Center"/> for all other values.</returns>
        public static HorzAlignment ConvertToHorzAlignment(ContentAlignment alignment)
        {
            // Top, middle and bottom variants of one side map to the same horizontal alignment, so
            // the vertical part is lost.
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    return HorzAlignment.Near;

                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    return HorzAlignment.Far;

                default:
                    return HorzAlignment.Center;
            }
        }
        
        /// <summary>
        /// Converts a <see cref="ContentAlignment"/> value to its corresponding <see cref="VertAlignment"/> equivalent.
        /// </summary>
        /// <param name="alignment">The <see cref="ContentAlignment"/> value to be converted. This parameter must be of type <see
        /// cref="ContentAlignment"/>.</param>
        /// <returns>A <see cref="VertAlignment"/> value that corresponds to the given <see cref="ContentAlignment"/> value.
        /// Returns <see cref="VertAlignment.Center"/> for middle-aligned values, <see cref="VertAlignment.Bottom"/> for
        /// bottom-aligned values, and <see cref="VertAlignment.Top"/> for all other values.</returns>
        public static VertAlignment ConvertToVertAlignment(ContentAlignment alignment)
        {
            // Only the vertical part is kept; unmatched values fall back to Top.
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    return VertAlignment.Top;

                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    return VertAlignment.Center;

                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    return VertAlignment.Bottom;

                default:
                    return VertAlignment.Top;
            }
        }
        
        /// <summary>
        /// Converts a <see cref="HorzAlignment"/> value to its corresponding <see cref="ContentAlignment"/> equivalent.
        /// </summary>
        /// <remarks>This method provides a mapping between the two enumeration types, ensuring consistent
        /// alignment behavior when interoperating between horizontal text alignment and content alignment in controls or
        /// layout logic. The mapping is vertically centered for all horizontal alignment options.</remarks>
        /// <param name="alignment">The <see cref="HorzAlignment"/> value to convert. Must be a defined enumeration value.</param>
        /// <returns>A <see cref="ContentAlignment"/> value that corresponds to the specified <paramref name="alignment"/>.
        /// Returns <see cref="ContentAlignment.MiddleLeft"/> for left or near alignment,  <see
        /// cref="ContentAlignment.MiddleCenter"/> for center alignment, and <see cref="ContentAlignment.MiddleRight"/>
        /// for right or far alignment.</returns>
        public static ContentAlignment ConvertToContentAlignment(HorzAlignment alignment)
        {
            // Default and Near both give MiddleLeft, so converting back from ContentAlignment
            // returns Near, not Default.
            switch (alignment)
            {
                case HorzAlignment.Default:
                    return ContentAlignment.MiddleLeft;

                case HorzAlignment.Near:
                    return ContentAlignment.MiddleLeft;

                case HorzAlignment.Center:
                    return ContentAlignment.MiddleCenter;

                case HorzAlignment.Far:
                    return ContentAlignment.MiddleRight;

                default:
                    return ContentAlignment.MiddleLeft;
            }
        }
        
        /// <summary>
        /// Converts a the <see cref="ImageAlignToText"/> value to its corresponding <see cref="ContentAlignment"/> equivalent.
        /// </summary>
        /// <param name="alignment">The <see cref="ImageAlignToText"/> value to be converted. Must be a defined enumeration value.</param>
        /// <returns>A <see cref="ContentAlignment"/> value that corresponds to the specified <paramref name="alignment"/>.</returns>
        public static ContentAlignment ConvertToContentAlignment(ImageAlignToText alignment)
        {
            // Pairs such as LeftTop and TopLeft give the same result, so a round trip cannot
            // restore which of the two was set.
            switch (alignment)
            {
                case ImageAlignToText.LeftTop:
                case ImageAlignToText.TopLeft:
                    return ContentAlignment.TopLeft;

                case ImageAlignToText.LeftCenter:
                    return ContentAlignment.MiddleLeft;

                case ImageAlignToText.LeftBottom:
                case ImageAlignToText.BottomLeft:
                    return ContentAlignment.BottomLeft;

                case ImageAlignToText.RightTop:
                case ImageAlignToText.TopRight:
                    return ContentAlignment.TopRight;

                case ImageAlignToText.RightCenter:
                    return ContentAlignment.MiddleRight;

                case ImageAlignToText.RightBottom:
                case ImageAlignToText.BottomRight:
                    return ContentAlignment.BottomRight;

                case ImageAlignToText.TopCenter:
                    return ContentAlignment.TopCenter;

                case ImageAlignToText.BottomCenter:
                    return ContentAlignment.BottomCenter;

                default:
                    return ContentAlignment.TopLeft;
            }
        }
        
        /// <summary>
        /// Converts the specified <see cref="ContentAlignment"/> value to its corresponding <see cref="ImageAlignToText"/> value.
        /// </summary>
        /// <param name="alignment">The <see cref="ContentAlignment"/> value to convert.</param>
        /// <returns>An <see cref="ImageAlignToText"/> value that corresponds to the specified <see cref="ContentAlignment"/> value.
        /// The mapping is:
        /// <list type="bullet">
        /// <item><description><see cref="ContentAlignment.TopLeft"/> to <see cref="ImageAlignToText.TopLeft"/>.</description></item>
        /// <item><description><see cref="ContentAlignment.TopCenter"/> to <see cref="ImageAlignToText.TopCenter"/>.</description></item>
        /// <item><description><see cref="ContentAlignment.TopRight"/> to <see cref="ImageAlignToText.TopRight"/>.</description></item>
        /// <item><description><see cref="ContentAlignment.MiddleLeft"/> to <see cref="ImageAlignToText.LeftCenter"/>.</description></item>
        /// <item><description><see cref="ContentAlignment.MiddleCenter"/> to <see cref="ImageAlignToText.TopCenter"/>.</description></item>
        /// <item><description><see cref="ContentAlignment.MiddleRight"/> to <see cref="ImageAlignToText.RightCenter"/>.</description></item>
        /// <item><description><see cref="ContentAlignment.BottomLeft"/> to <see cref="ImageAlignToText.BottomLeft"/>.</description></item>
        /// <item><description><see cref="ContentAlignment.BottomCenter"/> to <see cref="ImageAlignToText.BottomCenter"/>.</description></item>
        /// <item><description><see cref="ContentAlignment.BottomRight"/> to <see cref="ImageAlignToText.BottomRight"/>.</description></item>
        /// </list>
        /// If the input value does not match any of the above, the method returns <see cref="ImageAlignToText.TopLeft"/> by
        /// default.</returns>
        public static ImageAlignToText ConvertToImageAlignToText(ContentAlignment alignment)
        {
            // MiddleCenter maps to TopCenter because ImageAlignToText has no centred value.
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                    return ImageAlignToText.TopLeft;

                case ContentAlignment.TopCenter:
                    return ImageAlignToText.TopCenter;

                case ContentAlignment.TopRight:
                    return ImageAlignToText.TopRight;

                case ContentAlignment.MiddleLeft:
                    return ImageAlignToText.LeftCenter;

                case ContentAlignment.MiddleCenter:
                    return ImageAlignToText.TopCenter;

                case ContentAlignment.MiddleRight:
                    return ImageAlignToText.RightCenter;

                case ContentAlignment.BottomLeft:
                    return ImageAlignToText.BottomLeft;

                case ContentAlignment.BottomCenter:
                    return ImageAlignToText.BottomCenter;

                case ContentAlignment.BottomRight:
                    return ImageAlignToText.BottomRight;

                default:
                    return ImageAlignToText.TopLeft;
            }
        }
        
        /// <summary>
        /// Converts a boolean value indicating visibility to the corresponding <see cref="BarItemVisibility"/>
        /// enumeration value.
        /// </summary>
        /// <param name="isVisible">A value indicating whether the bar item should be visible. <see langword="true"/> to indicate the item is
        /// visible; otherwise, <see langword="false"/> to indicate it is hidden.</param>
        /// <returns>A <see cref="BarItemVisibility"/> value representing the visibility state of the bar item.  Returns <see
        /// cref="BarItemVisibility.Never"/> if <paramref name="isVisible"/> is <see langword="false"/>; otherwise,
        /// returns <see cref="BarItemVisibility.Always"/>.</returns>
        public static BarItemVisibility BoolToBarItemVisibility(bool isVisible) => isVisible ? BarItemVisibility.Always : BarItemVisibility.Never;
        
        /// <summary>
        /// Converts a boolean value to its corresponding <see cref="LayoutVisibility"/> enumeration value.
        /// </summary>
        /// <param name="isVisible">A value indicating whether the visibility should be determined.  Pass <see langword="true"/> to indicate the
        /// item is visible;  otherwise, pass <see langword="false"/> to indicate the item is hidden.</param>
        /// <returns>A <see cref="LayoutVisibility"/> value representing the visibility state: <see
        /// cref="LayoutVisibility.Never"/> if <paramref name="isVisible"/> is <see langword="false"/>, or <see
        /// cref="LayoutVisibility.Always"/> if <paramref name="isVisible"/> is <see langword="true"/>.</returns>
        public static LayoutVisibility BoolToLayoutVisibility(bool isVisible) => isVisible ? LayoutVisibility.Always : LayoutVisibility.Never;
        
        /// <summary>
        /// Sets the super tool tip for the control, with an optional title and content text.
        /// </summary>
        /// <param name="control">The BaseControl instance for which the tool tip will be set.</param>
        /// <param name="toolTip">The content text to display in the super tool tip.</param>
        /// <param name="title">The optional title text to display in the super tool tip. If <see langword="null"/>, no title will be added.</param>
        public static void SetSuperToolTip(this BaseControl control, string toolTip, string title = null)
        {
            // A new tooltip is created on every call, so earlier title and content are replaced,
            // not appended.
            control.SuperTip = new SuperToolTip();
            
            // An empty title string is still added as a title; only null skips it.
            if (title != null)
            {
                control.SuperTip.Items.AddTitle(title);
            }

            control.SuperTip.Items.Add(toolTip);
        }
    }
}
