/*
 * Serializable saved filter for a grid view. It holds the filter's identity, name, sharing flag,
 * search text, advanced options, collapsed row indexes and the grid layout as bytes, and Clone
 * copies the mutable members.
 */
#region using directives

using System;
using System.Collections.Generic;

#endregion

namespace Atom.Core.Persistence
{
  /// <summary>
  /// Saved filter of a grid view, with the grid layout.
  /// </summary>
  [Serializable]
  public class ObjectListViewFilterPersistenceData : AtomPersistenceData, IFilterPersistenceData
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
    /// Saved grid layout.
    /// </summary>
    public byte[] GridControlPersistenceData { get; set; }

    public override object Clone()
    {
      // The options, the index list and the layout bytes are copied after the base clone, so the
      // clone shares none of them with this instance; null members stay null.
      var clone = (ObjectListViewFilterPersistenceData)base.Clone();
      clone.AdvancedOptions = (AtomPersistenceData)AdvancedOptions?.Clone();
      clone.IdxCollapseRow = IdxCollapseRow != null ? new List<int>(IdxCollapseRow) : null;
      clone.GridControlPersistenceData = (byte[])GridControlPersistenceData?.Clone();
      return clone;
    }
  }
}
