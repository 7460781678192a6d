/*
 * Delegate for a request to remove the item identified by a Guid.
 */
using System;

namespace LapMonitor.IViews;

public delegate void RemoveItemEventHandler(Guid id);
