#region using directives

using System;
using System.Collections.Generic;

#endregion

namespace Atom.Core.Persistence
{
  /// <summary>
  /// A saved, named filter of a list or grid.
  /// </summary>
  public interface IFilterPersistenceData
  {
    Guid FilterId { get; set; }

    string FilterName { get; set; }

    /// <summary>
    /// True for a filter shared with other users.
    /// </summary>
    bool IsShared { get; set; }

    string SearchTextFilter { get; set; }

    AtomPersistenceData AdvancedOptions { get; set; }

    /// <summary>
    /// Indexes of the collapsed group rows.
    /// </summary>
    List<int> IdxCollapseRow { get; set; }
  }
}
