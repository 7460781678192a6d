/*
 * Delegate for a request to add the item identified by a Guid.
 */
using System;

namespace LapMonitor.IViews;

public delegate void AddItemEventHandler(Guid id);
