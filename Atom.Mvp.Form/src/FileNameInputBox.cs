/*
 * Sets Cc to a test that is false for every character invalid in file names.
 */
using System;
using System.Linq;

namespace Atom.Mvp.Form
{
    public class FileNameInputBox : InputBox
    {
        public FileNameInputBox()
        {
            Cc = (_) => !System.IO.Path.GetInvalidFileNameChars().Contains(_);
        }
    }
}
