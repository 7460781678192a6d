/*
 * Property grid editor for a CSV path. The grid shows a "..." button, and EditValue opens a file
 * dialog seeded from the current path; it returns the chosen path, or the old value when the
 * dialog is cancelled.
 */
#region using directives

using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;

#endregion

namespace Atom.Core.Editors
{
  /// <summary>
  /// Property grid editor of a CSV file path: "..." opens a file dialog.
  /// </summary>
  public class CsvFileEditor : UITypeEditor
  {
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.Modal;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      using (var dialog = new OpenFileDialog())
      {
        dialog.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";
        // Turned off so that a path to a file that does not exist yet can be entered and accepted.
        dialog.CheckFileExists = false;
        string current = value as string;
        if (!string.IsNullOrEmpty(current))
        {
          dialog.FileName = Path.GetFileName(current);
          string folder = Path.GetDirectoryName(current);
          // The start folder is set only when it exists; otherwise the dialog chooses its own.
          if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
          {
            dialog.InitialDirectory = folder;
          }
        }
        // Any result other than OK returns the incoming value, leaving the property unchanged.
        return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : value;
      }
    }
  }
}
