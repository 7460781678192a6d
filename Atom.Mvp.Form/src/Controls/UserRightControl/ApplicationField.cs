using System.Collections.Generic;

namespace Atom.Mvp.Form.Controls.UserRightControl;

/// <summary>
/// These are value types, but RightList is a reference, so every copy of a struct shares the same
/// list.
/// </summary>
public struct ApplicationField<TAppField, TRight>
{
    /// <summary>
    /// App component ID
    /// </summary>
    public TAppField AppFieldId { get; set; }

    /// <summary>
    /// App component Name
    /// </summary>
    public string AppFieldName { get; set; }

    /// <summary>
    /// App component right list
    /// </summary>
    public IEnumerable<TRight> RightList { get; set; }
}

/// <summary>
/// Module and rights definition
/// </summary>
public struct ModuleDefinition<TModule, TRight>
{
    /// <summary>
    /// Module Name
    /// </summary>
    public string ModuleName { get; set; }

    /// <summary>
    /// Module ID
    /// </summary>
    public TModule ModuleId { get; set; }

    /// <summary>
    /// Associated rights to the identifier and its name.
    /// </summary>
    public IList<(TRight RightId, string Label)> RightList { get; set; }
}
