/*
 * Numeric text editor that formats its text as a fixed-point number with DecimalLength digits
 * after the separator. Input strings accept either a comma or a dot as the decimal separator and
 * are parsed with the invariant culture. Output uses the "f" format string for the current decimal
 * length, and the DevExpress numeric mask is rebuilt whenever that length changes. Empty or
 * unparsable text reads as NaN in Value and null in IntValue.
 */
using System;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Mask;
using System.Windows.Forms;
using System.Globalization;
using DevExpress.Data.Mask;

namespace Atom.Mvp.Form.Controls
{
    public class DxNumEditBox : TextEdit, IControlEx
    {
        private int decimalLength = 0;
        private string numFormat = string.Empty;

        public DxNumEditBox()
            : base()
        {
            Properties.AllowMouseWheel = false;
            setMask();
        }

        /// <summary>
        /// Gets or sets the value as string.
        /// Possible values are strings that can be parsed with double.TryParse()
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Example: with DecimalLength 2, "3,5" becomes "3.5", parses as 3.5 and is stored
                // as 3.50 with the current culture's separator. Text that does not parse, such as
                // "abc" or "1.234,5" (which becomes "1.234.5"), clears the editor.
                double doubleValue;
                if (double.TryParse(value.Replace(',', '.'),
                    NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue))
                {
                    base.Text = doubleValue.ToString(numFormat);
                }
                else
                    base.Text = string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the decimal length.
        /// </summary>
        public int DecimalLength
        {
            get { return decimalLength; }
            set
            {
                // Values outside 0..10 fall back to 0. The mask and the shown text are then
                // rebuilt, so 3.5 shown with one decimal turns into 3.500 for a length of 3.
                if (decimalLength == value)
                    return;

                if (value < 0 || value > 10)
                    decimalLength = 0;
                else
                    decimalLength = value;
                setMask();
                //update the text value
                base.Text = getStringValue();
            }
        }

        /// <summary>
        /// Gets or sets the value. This is a shortcut for using a string
        /// with double.Parse() or double.TryParse()
        /// To set an "empty" value, assign it to double.NaN
        /// </summary>
        public double Value
        {
            get
            {
                // Reading always parses the current text, accepting a comma as the decimal
                // separator, so Value reflects the text and not a stored number.
                if (string.IsNullOrEmpty(base.Text)) //text empty
                    return double.NaN;

                double resultValue;
                if (double.TryParse(base.Text.Replace(',', '.'),
                    NumberStyles.Any, CultureInfo.InvariantCulture, out resultValue))
                {
                    return resultValue;
                }

                //return NaN if Value is !empty and conversion to a double will fail
                return double.NaN;
            }
            set
            {
                // Non-NaN values go through the Text setter, which parses the formatted string
                // again before storing it; this also covers cultures that format with a comma.
                if (double.IsNaN(value))
                    base.Text = string.Empty;
                else
                    this.Text = value.ToString(numFormat);
            }
        }

        public int? IntValue
        {
            get
            {
                double val = this.Value;
                if (!double.IsNaN(val))
                {
                    // The cast truncates toward zero: 3.9 gives 3 and -3.9 gives -3.
                    return (int)val;
                }

                return null;
            }
        }


        /// <summary>
        /// Leaving the control reformats whatever was typed to the current decimal length; text
        /// that does not parse becomes empty through getStringValue.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            if (string.IsNullOrEmpty(base.Text))
                base.Text = string.Empty;
            else
                base.Text = getStringValue();

            base.OnLeave(e);
        }

        private string getStringValue()
        {
            if (double.IsNaN(this.Value))
                return string.Empty;
            else
                return this.Value.ToString(numFormat);
        }

        /// <summary>
        /// Prepares the internal text mask
        /// </summary>
        private void setMask()
        {
            // Example: DecimalLength 2 gives "f2", which serves both as the mask signature and as
            // the ToString format, so typed and formatted values use the same number of decimals.
            numFormat = "f" + decimalLength;
            this.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.NumericMaskManager));
            this.Properties.MaskSettings.Set("MaskManagerSignature", numFormat);

            this.Properties.MaskSettings.Set("ValueAfterDelete", NumericMaskManager.ValueAfterDelete.ZeroThenNull);

            this.Properties.MaskSettings.Set("AutomaticConfirmationOnClose", false);
            // The mask edits nullable doubles without a negative sign, allows null input and also
            // serves as the display format.
            this.Properties.MaskSettings.Set("UseNegativeSign", false);
            this.Properties.MaskSettings.Set("MaskManagerValueType", typeof(double?));
            this.Properties.UseMaskAsDisplayFormat = true;
            this.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
        }

        #region IControlEx Members

        bool IControlEx.ReadOnly
        {
            get
            {
                return this.ReadOnly;
            }
            set
            {
                this.ReadOnly = value;
            }
        }

        #endregion
    }
}
