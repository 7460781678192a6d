#region using directives

using System.Collections.ObjectModel;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// Collection that raises CollectionChanged/PropertyChanged on every change.
  /// Derived classes can filter additions by overriding InsertItem.
  /// </summary>
  public class NotifiableCollection<T> : ObservableCollection<T>
  {
  }
}
