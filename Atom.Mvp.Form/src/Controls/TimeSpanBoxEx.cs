/*
 * Masked text box that edits a TimeSpan through an hours:minutes:seconds mask and converts between
 * its text and a nullable TimeSpan, with AllowNullValue deciding whether an empty box means null
 * or zero.
 */
using Atom.Core;
using System;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls;

public class TimeSpanBoxEx : MaskedTextBox, IControlEx
{
    private bool _allowNullValue;

    public TimeSpanBoxEx()
    {
        // Three required hour digits, so up to 999 hours fit.
        Mask = "000:00:00";
    }

    public TimeSpan? Value
    {
        get
        {
            string data = GetText();

            // Only with AllowNullValue does empty text give null; otherwise the null still goes to
            // the converter.
            if(data == null && AllowNullValue)
                return default;

            return AtomConverter.ToTimeSpan24(data);
        }
        set
        {
            SetText(value);
        }
    }

    public bool AllowNullValue
    {
        get { return _allowNullValue; }
        set { _allowNullValue = value; }
    }
    
    #region Convertion

    private string GetText()
    {
        string text = Text;

        text = text?.Replace(',', '.') ?? string.Empty;

        string checkText = text.Replace(".", string.Empty).Replace(":", string.Empty);

        // Separators are stripped, so a box showing only mask literals counts as empty.
        if (string.IsNullOrEmpty(checkText) || string.IsNullOrWhiteSpace(checkText))
        {
            return null;
        }

        return text;
    }

    private void SetText(TimeSpan? val)
    {
        if (val is null)
        {
            if (AllowNullValue)
            {
                Text = null;
                return;
            }

            // Initial Value
            val = TimeSpan.Zero;
        }

        // Zero shows the mask text itself, its zero placeholders displaying as 000:00:00.
        if (val == TimeSpan.Zero)
        {
            Text = Mask.Replace(',', '.');
        }
        else
        {
            Text = AtomConverter.TimeSpan24ToString(val.Value, AtomConverter.GetStdTimeSpanFormat(Mask), false);
        }
    }

    #endregion

    bool IControlEx.ReadOnly
    {
        get => ReadOnly;
        set => ReadOnly = value;
    }
}
