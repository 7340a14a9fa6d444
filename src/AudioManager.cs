/*
 * Scene singleton for the game's sounds: one-shot sound effects, the background music (tracks
 * played one after another with a pause between them, restarted by ResetMusicTimer) and the
 * hospital's background noise. Mute states are kept through PlayerPrefsManager: for music and
 * background noise no stored value means muted, for sound effects a stored flag means muted.
 * There is no sound device here: the manager keeps what is playing.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public enum SoundFXType
    {
        DoorSlide,
        SimpleBlip,
        InvalidPlacement,
        QuestCompleted,
        QuestCompletedChoir,
        CoinJingle,
        CoinJingleMusic,
        CoinCollected,
        PatientGivenCure,
        PatientHealed,
        WhPackageArrived,
        BuildingConstruction,
        DialogCompleted
    }

    private static AudioManager instance;

    public static AudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<AudioManager>();
            }
            return instance;
        }
    }

    public static bool SoundFxMuted
    {
        get { return PlayerPrefsManager.GetIsSoundFxMuted(); }
    }

    public static bool MusicMuted
    {
        get { return PlayerPrefsManager.GetIsMusicMuted(); }
    }

    public static bool BackgroundNoiseMuted
    {
        get { return PlayerPrefsManager.GetIsBackgroundNoiseMuted(); }
    }

    public float SoundFXVolume = 1f;
    public int MusicTracks = 3;
    public float MusicTrackLength = 120f;
    public float PauseBetweenTracks = 30f;
    public int PersonSelectionSounds = 3;
    public int WhItemAddSounds = 3;

    /// <summary>The last sound effect played: its name, volume and world position (zero for UI sounds).</summary>
    public string LastSoundFX { get; private set; }
    public float LastSoundFXVolume { get; private set; }
    public Vector3 LastSoundFXPosition { get; private set; }

    /// <summary>The music track playing, or -1 while waiting for the next one.</summary>
    public int CurrentMusicTrack { get; private set; }
    private float musicTimer;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        CurrentMusicTrack = -1;
        musicTimer = PauseBetweenTracks;
    }

    private void Update()
    {
        if (MusicMuted)
        {
            CurrentMusicTrack = -1;
            return;
        }

        musicTimer -= Time.unscaledDeltaTime;
        if (musicTimer > 0f)
        {
            return;
        }

        if (CurrentMusicTrack >= 0)
        {
            // the track ended: wait before the next one
            CurrentMusicTrack = -1;
            musicTimer = PauseBetweenTracks;
        }
        else
        {
            CurrentMusicTrack = Random.Range(0, MusicTracks);
            musicTimer = MusicTrackLength;
        }
    }

    /// <summary>A volume below zero plays at the default volume; a position other than zero places the sound in the world.</summary>
    public void PlaySoundFX(SoundFXType type, float volume = -1f, Vector3 position = default(Vector3))
    {
        PlaySound(type.ToString(), volume, position);
    }

    public void PlayRandomPersonSelectionSound(PersonGender gender, Vector3 position)
    {
        string genderName = gender == PersonGender.Female ? "Female" : "Male";
        PlaySound("PersonSelection" + genderName + Random.Range(1, PersonSelectionSounds + 1), -1f, position);
    }

    public void PlayRandomWhItemAddSound()
    {
        PlaySound("WhItemAdd" + Random.Range(1, WhItemAddSounds + 1), -1f, Vector3.zero);
    }

    private void PlaySound(string soundName, float volume, Vector3 position)
    {
        if (SoundFxMuted)
        {
            return;
        }
        LastSoundFX = soundName;
        LastSoundFXVolume = volume < 0f ? SoundFXVolume : volume;
        LastSoundFXPosition = position;
    }

    /// <summary>Stops the current track; the next one starts after the given seconds.</summary>
    public void ResetMusicTimer(float seconds)
    {
        CurrentMusicTrack = -1;
        musicTimer = seconds;
    }

    public void ToggleSoundFxMute()
    {
        PlayerPrefsManager.SetSoundFxMuted(!SoundFxMuted);
        PlayerPrefsManager.Commit();
    }

    public void ToggleMusicMute()
    {
        PlayerPrefsManager.SetMusicMute(MusicMuted ? "1" : null);
        PlayerPrefsManager.Commit();
        if (MusicMuted)
        {
            CurrentMusicTrack = -1;
        }
    }

    public void ToggleBackgroundNoiseMute()
    {
        PlayerPrefsManager.SetBackgroundNoiseMute(BackgroundNoiseMuted ? "1" : null);
        PlayerPrefsManager.Commit();
    }

    public void EnableAllSounds()
    {
        PlayerPrefsManager.SetSoundFxMuted(false);
        PlayerPrefsManager.SetMusicMute("1");
        PlayerPrefsManager.SetBackgroundNoiseMute("1");
        PlayerPrefsManager.Commit();
    }
}
