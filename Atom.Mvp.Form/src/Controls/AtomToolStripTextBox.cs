/*
 * Adds optional mask-driven input to a tool strip text box. A MaskedTextProvider built from Mask
 * holds the formatted value, and Text reads and writes through it. A KeyPress handler checks each
 * typed character against the mask, writes it into the provider, redraws the shown text and moves
 * the caret to the next editable slot.
 */
namespace Atom.Mvp.Form.Controls;

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Windows.Forms;

[Designer(typeof(ComponentDesigner))]
public class AtomToolStripTextBox : ToolStripTextBox
{
	private MaskedTextProvider _mp;

	public AtomToolStripTextBox()
	{
		KeyPress += AtomToolStripTextBox_KeyPress;
	}

	public string Mask
	{
		get { return _mp != null ? _mp.Mask : string.Empty; }
		// A null or empty mask drops the provider, so Text and key handling fall back to the plain
		// text box.
		set { _mp = string.IsNullOrEmpty(value) ? null : new MaskedTextProvider(value, CultureInfo.InvariantCulture); }
	}

	public override string Text
	{
		get
		{
			return _mp != null ? _mp.ToString(true, true) : base.Text;
		}

		set
		{
			if (_mp == null)
			{
				base.Text = value;
			}
			else
			{
				_mp.Set(value);
				base.Text = _mp.ToString(true, true);
			}
		}
	}

	private void AtomToolStripTextBox_KeyPress(object sender, KeyPressEventArgs e)
	{
		if (_mp != null)
		{
			var index = SelectionStart;

			//BACKSPACE
			if (index > 0 && e.KeyChar == 8)
			{
				// With no selection, only the character before the caret goes: caret 3 gives
				// RemoveAt(2, 2), while a selection at 1 of length 3 gives RemoveAt(1, 3).
				_mp.RemoveAt(SelectionLength > 0 ? index : index - 1, index + SelectionLength - 1);
				return;
			}

			int nextPos;
			MaskedTextResultHint result;
			if (_mp.VerifyChar(e.KeyChar, index, out result))
			{
				if (_mp.Replace(e.KeyChar, index, index + SelectionLength, out nextPos, out result))
				{
					base.Text = _mp.ToString(true, true);

					// With mask 00-00 and a digit placed at 1, the loop tries 2 (the literal dash)
					// and then stops at 3, so the caret skips the dash.
					do
					{
						nextPos = nextPos + 1;
					} while (!_mp.IsEditPosition(nextPos) && nextPos < _mp.Length);

					SelectionStart = nextPos;
					e.Handled = true;
				}
			}else
				e.Handled = true;
		}
	}
}
