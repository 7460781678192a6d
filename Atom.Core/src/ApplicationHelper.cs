#region using directives

using System;
using System.Diagnostics;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// Application helpers.
  /// </summary>
  public static class ApplicationHelper
  {
    /// <summary>
    /// Number of running processes of the current program (this one included).
    /// </summary>
    public static int GetApplicationInstancesStarted()
    {
      using (Process current = Process.GetCurrentProcess())
      {
        Process[] processes = Process.GetProcessesByName(current.ProcessName);
        try
        {
          return Math.Max(1, processes.Length);
        }
        finally
        {
          foreach (Process process in processes)
          {
            process.Dispose();
          }
        }
      }
    }
  }
}
