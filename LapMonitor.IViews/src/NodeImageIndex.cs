/*
 * Indexes for node images, with None at 0 and AlarmDisabled at 7.
 */
namespace LapMonitor.IViews;

public enum NodeImageIndex
{
    None,
    Folder,
    FolderWarning,
    FolderError,
    Alarm,
    AlarmWarning,
    AlarmError,
    AlarmDisabled
}
