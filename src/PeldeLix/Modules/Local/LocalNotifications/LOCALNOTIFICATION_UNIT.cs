/*
 * Six time units, Seconds through Years, numbered 0 to 5. They carry no conversion factors.
 */
namespace PeldeLix.Modules.Local.LocalNotifications
{
    public enum LOCALNOTIFICATION_UNIT
    {
        Seconds, Minutes, Hours, Days, Months, Years
    }
}
