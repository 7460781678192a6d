/*
 * Four status levels, with alias names mapping onto Unknown, Ok, Warning and Alert.
 */
namespace LapMonitor.ObjectData
{
    public enum ResultStatus
    {
        Unknown = 0,
        Ok = 1,
        Warning = 2,
        None = Unknown, No = Unknown, Undefined = Unknown, Correct = Ok, OK = Ok, Good = Ok, Abn = Warning, Error = Alert, Bad = Alert,
        Alert = 3
    }
}
