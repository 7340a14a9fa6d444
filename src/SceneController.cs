using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Switches between the login scene and the hospital (game) scene, and resets the id counters
/// of a hospital's objects before a hospital is (re)built.
/// </summary>
public static class SceneController
{
    public const string LoginSceneName = "Login";
    public const string HospitalSceneName = "Hospital";

    public static void LoadLogin()
    {
        SceneManager.LoadScene(LoginSceneName);
    }

    public static AsyncOperation LoadHospitalSceneFromLogin()
    {
        return SceneManager.LoadSceneAsync(HospitalSceneName);
    }

    public static bool IsCurrentSceneGame()
    {
        return SceneManager.GetActiveScene().name == HospitalSceneName;
    }

    public static void ResetIdGenerators()
    {
        GridItem.ItemIdGenerator = 1;
        Room.IdGenerator = 1;
        GridCell.IdGenerator = 1;
        Person.IdGenerator = 1;
    }
}
