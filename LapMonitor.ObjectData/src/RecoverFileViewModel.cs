namespace LapMonitor.ObjectData
{
  /// <summary>
  /// Plain holder for one file listed for recovery; it has no logic or checks of its own.
  /// </summary>
  public class RecoverFileViewModel
  {
    #region Public Properies

    /// <summary>
    /// File name including path
    /// </summary>
    public string FileName { get; set; }

    /// <summary>
    /// Description of the contents of the file
    /// </summary>
    public string FileDescription { get; set; }

    /// <summary>
    /// Last modified timestamp of the file or null if there isn't one
    /// </summary>
    public System.DateTime? FileDateTime { get; set; }

    /// <summary>
    /// Size of the file in bytes
    /// </summary>
    public long FileSize { get; set; }

    #endregion
  }
}
