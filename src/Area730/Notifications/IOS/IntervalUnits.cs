namespace Area730.Notifications.IOS
{
    public enum IntervalUnits
    {
        /// <summary>
        /// Units for repeating iOS notification intervals.
        /// </summary>
        MINUTE, HOUR, DAY, MONTH, YEAR
    };
}
