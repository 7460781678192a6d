using System;
using System.Collections.Generic;

namespace Atom.Mvp.Form.Controls.UserRightControl;

/// <summary>
/// RightValues is a Dictionary, so each app field holds at most one flag per row. It stays null
/// until assigned.
/// </summary>
public class DataItem<TModule, TRight, TAppField>
{
    /// <summary>
    /// Row node name 
    /// </summary>
    public string RowName { get; set; }

    /// <summary>
    /// Row related Module
    /// </summary>
    public TModule ModuleId { get; set; }

    /// <summary>
    /// Row related right
    /// </summary>
    public TRight RightId { get; set; }

    /// <summary>
    /// Is There Module Row? Single value is comman to all apps
    /// </summary>
    public bool IsModuleRow { get; set; }

    /// <summary>
    /// Defines whether a value is assigned to each app field.
    /// </summary>
    public bool IsRowEnableAppField { get; set; }

    /// <summary>
    /// Assigned values per app field.
    /// </summary>
    public Dictionary<TAppField, bool> RightValues { get; set; }
}
