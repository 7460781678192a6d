/*
 * Lap selection permissions: access to tags and access to full lap selection.
 */
namespace LapMonitor.IViews;

public enum ViewLapSelectionPermission
{
    CanAccessTags,
    CanAccessFullLapSelection
}
