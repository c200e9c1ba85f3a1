/*
 * Time units, minute through year, for iOS notification intervals.
 */
namespace Area730.Notifications.IOS
{
    public enum IntervalUnits
    {
        MINUTE, HOUR, DAY, MONTH, YEAR
    };
}
