/*
 * Serializable saved filter for a tree list. It holds the filter's identity, name, sharing flag,
 * search text, advanced options, collapsed row indexes and the tree list layout as bytes, and
 * Clone copies the mutable members so the clone can be edited on its own.
 */
#region using directives

using System;
using System.Collections.Generic;

#endregion

namespace Atom.Core.Persistence
{
  /// <summary>
  /// Saved filter of a tree list, with the tree list layout.
  /// </summary>
  [Serializable]
  public class DxTreeListFilterPersistenceData : AtomPersistenceData, IFilterPersistenceData
  {
    public Guid FilterId { get; set; }

    public string FilterName { get; set; }

    public bool IsShared { get; set; }

    public string SearchTextFilter { get; set; }

    public AtomPersistenceData AdvancedOptions { get; set; }

    /// <summary>
    /// Indexes of the rows saved as collapsed.
    /// </summary>
    public List<int> IdxCollapseRow { get; set; }

    /// <summary>
    /// Saved tree list layout.
    /// </summary>
    public byte[] TreeListControlPersistenceData { get; set; }

    public override object Clone()
    {
      // After the base clone, the options, the index list and the layout bytes are replaced with
      // copies, so editing the clone leaves this instance untouched; null members stay null.
      var clone = (DxTreeListFilterPersistenceData)base.Clone();
      clone.AdvancedOptions = (AtomPersistenceData)AdvancedOptions?.Clone();
      clone.IdxCollapseRow = IdxCollapseRow != null ? new List<int>(IdxCollapseRow) : null;
      clone.TreeListControlPersistenceData = (byte[])TreeListControlPersistenceData?.Clone();
      return clone;
    }
  }
}
