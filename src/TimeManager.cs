using System;

/// <summary>
/// The game clock. It runs on the server's UTC once the login or a session refresh has told it
/// (Init with the server's unix time), else on the machine's UTC; either way it advances with
/// real time. Time simulation moves it by setting ServerUTC.
/// </summary>
public static class TimeManager
{
    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    // game clock minus the machine's clock
    private static TimeSpan offset = TimeSpan.Zero;

    public static DateTime ServerUTC
    {
        get { return DateTime.UtcNow + offset; }
        set { offset = ToUtc(value) - DateTime.UtcNow; }
    }

    public static DateTime Now
    {
        get { return ServerUTC; }
    }

    public static DateTime Today
    {
        get { return ServerUTC.Date; }
    }

    /// <summary>
    /// Sets the clock to the server's unix time in seconds; 0 (local play) runs it on the machine's clock.
    /// </summary>
    public static void Init(double serverTime)
    {
        offset = serverTime > 0 ? UnixTimeStampToDateTime(serverTime) - DateTime.UtcNow : TimeSpan.Zero;
    }

    public static DateTime GetFutureDateTime(double seconds)
    {
        return ServerUTC.AddSeconds(seconds);
    }

    public static float GetSecondsUntil(DateTime time)
    {
        return (float)(ToUtc(time) - ServerUTC).TotalSeconds;
    }

    public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
    {
        return UnixEpoch.AddSeconds(unixTimeStamp);
    }

    public static long DateTimeToUnixTimeStamp(DateTime time)
    {
        return (long)(ToUtc(time) - UnixEpoch).TotalSeconds;
    }

    // dates without a kind (save data, server data) are UTC already
    private static DateTime ToUtc(DateTime time)
    {
        return time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : time;
    }
}
