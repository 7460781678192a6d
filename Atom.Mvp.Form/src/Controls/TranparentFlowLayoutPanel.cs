using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls;

/// <summary>
/// Allows a transparent BackColor, which WinForms otherwise rejects with an exception.
/// </summary>
public class TranparentFlowLayoutPanel : FlowLayoutPanel
{
    /// <summary>
    /// Constructor
    /// </summary>
    public TranparentFlowLayoutPanel()
    {
        // Setting for transparent Flow Layout
        SetStyle(ControlStyles.SupportsTransparentBackColor, true);
    }
}
