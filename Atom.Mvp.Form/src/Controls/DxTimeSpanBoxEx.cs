/*
 * Provides a DevExpress text editor for durations, masked as hours, minutes and seconds, with the
 * value exposed as a nullable TimeSpan. GetTextValue normalises the raw masked text, and the Value
 * and Text getters convert it through AtomConverter. SetTextValue formats a TimeSpan back into
 * text using the format that AtomConverter derives from the current mask. AllowNullValue decides
 * whether blank input reads as null and whether a null assignment clears the box or writes zero.
 */
using Atom.Core;
using DevExpress.Data.Mask;
using DevExpress.XtraEditors.Mask;
using System;

namespace Atom.Mvp.Form.Controls
{
    public class DxTimeSpanBoxEx: DevExpress.XtraEditors.TextEdit, IControlEx
    {
        private bool allowNullValue = false;

        bool IControlEx.ReadOnly { get => ReadOnly; set => ReadOnly = value; }

        public DxTimeSpanBoxEx()
        {
            // SimpleMaskManager applies this pattern to the digits and keeps the colons fixed.
            Properties.MaskSettings.Set("mask", @"90:00:00");
            Properties.MaskSettings.Set("maskType", typeof(SimpleMaskManager));
            Properties.MaskSettings.Set("saveLiteral", String.Empty);
            Properties.MaskSettings.DataType = typeof(System.TimeSpan?);
            Properties.UseMaskAsDisplayFormat = true;
        }

        #region General Prroperties

        public System.TimeSpan? Value
        {
            get
            {
                string? value = GetTextValue();
                // Blank input reads as null only when AllowNullValue is set; otherwise it is
                // passed on to the converter.
                if (value == null && AllowNullValue)
                    return null;

                return AtomConverter.ToTimeSpan24(value);
            }
            set
            {
                SetTextValue(value);
            }
        }
        public override string Text
        {
            get
            {
                string? textValue = GetTextValue();
                if (textValue == null && AllowNullValue)
                    return null;

                return AtomConverter.TimeSpan24ToString(AtomConverter.ToTimeSpan24(textValue).Value, AtomConverter.GetStdTimeSpanFormat(Properties.MaskSettings.MaskExpression), false);
            }
            set
            {
                base.Text = value;
            }
        }

        public bool AllowNullValue { get => allowNullValue; set => allowNullValue = value; }

        #endregion


        #region Privat Methods

        private string? GetTextValue()
        {
            string value = base.Text;
            // Commas become dots, and a null text is treated as empty.
            value = value != null ? value.Replace(',', '.') : String.Empty;

            // Removes the colon from the first three characters, turning "12:34:56" into
            // "1234:56". The default mask "90:00:00" does not start with "00:", so this is skipped
            // for it.
            if (value.Length > 3 && Properties.MaskSettings.MaskExpression.StartsWith(@"00:"))
            {
                value = value.Substring(0, 3).Replace(":", String.Empty) + value.Substring(3);
            }

            // Input counts as blank when nothing but whitespace is left after removing separators
            // and the listed letter pairs, as with "  :  :  ".
            string compare = value.Replace(@"MM", String.Empty).Replace(@"dd", String.Empty).Replace(":", String.Empty);

            if (String.IsNullOrEmpty(compare) || String.IsNullOrWhiteSpace(compare))
            {
                return null;

            }

            // Unfilled mask positions become zeros, so "1_:30:00" is returned as "10:30:00".
            return value.Replace('_', '0');
        }
        private void SetTextValue(TimeSpan? value)
        {
            if (value == null)
            {
                if (AllowNullValue)
                {
                    base.Text = null;
                    return;
                }

                // Without AllowNullValue, a null assignment shows zero instead of clearing the
                // box.
                value = TimeSpan.Zero;

            }

            base.Text = AtomConverter.TimeSpan24ToString(value.Value, AtomConverter.GetStdTimeSpanFormat(Properties.MaskSettings.MaskExpression), false);

        }
        #endregion
    }
}
