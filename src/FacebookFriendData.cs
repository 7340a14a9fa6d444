/*
 * Holds one Facebook friend's name, id, rank and score, and fetches that friend's profile picture
 * through FacebookManager, caching the texture so later calls are answered without another
 * request.
 */
using UnityEngine;

public class FacebookFriendData
{
    public string FacebookName;

    public string PlayerName;

    public string FacebookId;

    /// <summary>
    /// For the current player the score is read live from PlayerProfile reputation; the stored
    /// value is returned only for other friends, though the setter writes it in both cases.
    /// </summary>
    public long Score
    {
        get
        {
            if (IsCurrentPlayer)
            {
                return PlayerProfile.CurrentPlayer.Reputation;
            }
            else
            {
                return this.score;
            }
        }
        set
        {
            this.score = value;
        }
    }

    private long score;

    public int Rank;

    public bool IsCurrentPlayer;

    private Texture profilePicture;

    public FacebookFriendData(string name, string id)
    {
        FacebookName = name;
        FacebookId = id;
        IsCurrentPlayer = false;
        // Starts at -1 until Score is assigned.
        score = -1;
        profilePicture = null;
    }

    public void GetProfilePicture(System.Action<Texture> callback)
    {
        // A logged-out user gets no callback at all, even when a texture is already cached.
        if (!FacebookManager.IsFacebookLoggedIn())
            return;

        if (profilePicture != null)
        {
            if (callback != null)
            {
                callback(profilePicture);
            }

            return;
        }

        // The current player's picture is requested under "me" rather than the stored id.
        string id = IsCurrentPlayer ? "me" : FacebookId;

        System.Action<Texture> acions = (Texture texture) => {
            profilePicture = texture;
            if (callback != null)
            {
                callback(texture);
            }
        };

        FacebookManager.GetFacebookProfilePicture(id, acions);
    }
}
