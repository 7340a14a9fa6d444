/*
 * Holds the client's global game mode. A lazily created singleton owns the current GameState and
 * the login status, while static flags record visits, local play, loading, and background or
 * dialog interruptions for other systems to read. The CurrentGameState setter forces Idle while a
 * hospital visit is active, so placement and movement modes, and with them IsMovingGridItem, stay
 * off during visits. ResetGameFlags clears the session flags between loads.
 */
using UnityEngine;
using System;
/// <summary>
/// Tracks the current game state in terms of hospital structure modification, and dialog panels.
/// </summary>
public class GameStateManager
{
    //Simple singleton
    private static GameStateManager instance;
    private static bool localPlay = true;
    private static bool isVisitingHospital = false;
    public bool IsLoggedIn = false;

    /// <summary>
    /// The last time the player went to a different hospital or visited PsyCave.
    /// </summary>
    public DateTime TimeLeftHospital;
    private GameState currentGameState = GameState.Idle;

    public GameStateManager()
    {
    }

    /// <summary>
    /// Created on first access, after which all callers share this one object and its
    /// CurrentGameState.
    /// </summary>
    public static GameStateManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameStateManager();
            }
            return instance;
        }
    }

    public GameState CurrentGameState
    {
        get
        {
            return currentGameState;
        }
        // While IsVisitingHospital is true, any assigned value is replaced by Idle; a state set
        // before the visit began stays until the next assignment.
        set
        {
            if (IsVisitingHospital)
            {
                currentGameState = GameState.Idle;
            }
            else
            {
                currentGameState = value;
            }
        }
    }

    public static bool IsVisitingHospital
    {
        get
        {
            return isVisitingHospital;
        }
        set
        {
            isVisitingHospital = value;
        }
    }

    public static bool LocalPlay
    {
        get
        {
            return localPlay;
        }
        set
        {
            localPlay = value;
        }
    }
    /// <summary>
    /// This flag is only true in a game test while the server is reloading the hospital, since the default state is Idle.
    /// </summary>
    public static bool IsSimulatingTime = false;

    /// <summary>
    /// Set once a login attempt is successful and hospital data is loaded.
    /// </summary>
    public static bool HospitalLoadedSuccessfully = false;


    /// <summary>
    /// Flag for when the application moves to the background and is resumed.
    /// </summary>
    public static bool ApplicationSentToBackground = false;

    /// <summary>
    /// Flag for sending the player to the world map / a UI panel (e.g. shop) and resuming the game.
    /// </summary>
    public static bool PlayerSentOutsideForDialog = false;


   


    /// <summary>
    /// Flag for special blocking external autosaves.
    /// UI logic must change to allow modular UI flows that rely on server info.
    /// </summary>
    public static bool AutosaveManuallyBlocked = false;

    /// <summary>
    /// Special flag for when blocking the UI during login (instead of first login only).
    /// </summary>
    public static bool IsLoadingSavingHospital = true;

    public static int CurrentLoadingPhase = 0;

    /// <summary>
    /// True only in the four placement and movement states; every other state, Idle included, gives
    /// false.
    /// </summary>
    public bool IsMovingGridItem()
    {
        //only in Idle state is it allowed to interact with modular hospital UI, exceptions are here
        return CurrentGameState == GameState.PropPlacement ||
               CurrentGameState == GameState.PropMovement ||
               CurrentGameState == GameState.RoomMovement ||
               CurrentGameState == GameState.RoomPlacement;
    }

    /// <summary>
    /// Clears the six session flags and leaves LocalPlay, IsVisitingHospital, CurrentLoadingPhase
    /// and the instance state alone. IsLoadingSavingHospital starts true but is set to false here.
    /// </summary>
    public static void ResetGameFlags()
    {
        ApplicationSentToBackground = false;
        PlayerSentOutsideForDialog = false;
        AutosaveManuallyBlocked = false;
        IsLoadingSavingHospital = false;
        IsSimulatingTime = false;
        HospitalLoadedSuccessfully = false;
    }
}
