/*
 * Debug commands of the game (behind keys in the editor, behind buttons in the settings panel).
 */
public static class KeyInputManager
{
    /// <summary>
    /// Moves the game clock the given seconds ahead and simulates the hospital over that time, as
    /// when the player comes back after being away.
    /// </summary>
    public static void DebugSimulateTimePassed(int seconds)
    {
        TimeManager.ServerUTC = TimeManager.ServerUTC.AddSeconds(seconds);
        HospitalTimeSimulator.SetSecondsToSimulate(seconds);
        HospitalTimeSimulator.SimulateHospital();
    }
}
