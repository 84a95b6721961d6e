// Stand-in for the local-notification plugin's Notifications ids and NotificationExecuteMode, as NotificationManager passes them (cast to int) to the device class.
public enum Notifications
{
    DAY_1,
    DAY_3,
    DAY_7,
    DAY_30,
    WEEKLY,
    XMAS_DAILY_PUZZLE
}

public enum NotificationExecuteMode
{
    Inexact
}
