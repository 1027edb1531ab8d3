/*
 * Sets the severity of an Alert; Result treats only Error, Warning and Alert as failures.
 */
namespace ObviFen.MobileScan.CommonComponents.Helpers
{
    public enum LevelEnum
    {
        All,
        Major,
        Minor,
        Support,
        Info,
        Ok,
        Valid,
        Warning,
        Error,
        Alert
    }
}
