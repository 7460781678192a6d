/*
 * Puts a borderless MaskedTextBox inside the bordered TextBoxBaseCD host and exposes its
 * PasswordChar by casting the inner control.
 */
using System.Windows.Forms; // mandatory: using statement
using System.Drawing.Drawing2D;
using System.Windows.Forms.Design;

namespace Atom.Mvp.Form.Controls
{
    public class MaskedTextBoxCD : TextBoxBaseCD<MaskedTextBox>
    {
        public MaskedTextBoxCD()
            : base()
        {
        }
        public char PasswordChar { get { return ((MaskedTextBox)_tb).PasswordChar; } set { ((MaskedTextBox)_tb).PasswordChar = value; } }
    }
}
