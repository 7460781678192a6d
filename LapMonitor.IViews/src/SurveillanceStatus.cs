namespace LapMonitor.IViews;

public enum SurveillanceStatus
{
    /// <summary>
    /// Unknown is 0, so it is the default status.
    /// </summary>
    Unknown,
    Ok,
    Warning,
    Alert,
    // The names PresenterSurveillance maps the model's ResultStatus to.
    Good = Ok,
    Abnormal = Warning,
    Bad = Alert
}
