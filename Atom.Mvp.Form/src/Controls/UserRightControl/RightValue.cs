using System;

namespace Atom.Mvp.Form.Controls.UserRightControl;

/// <summary>
/// One edited cell: the flag for one right under one app field.
/// </summary>
public struct RightValue<TRight, TAppField>
{
    /// <summary>
    /// Edited Right Module Id
    /// </summary>
    public TRight RightId { get; set; }

    /// <summary>
    /// Edited AppField ID
    /// </summary>
    public TAppField AppFieldId { get; set; }

    /// <summary>
    /// Such Action Value
    /// </summary>
    public bool Value { get; set; }
}
