/*
 * Fills one leaderboard row for a friend: name, score, rank, profile picture, and a highlight for
 * the player's own row. Refresh keeps the friend so that the visit button can later request that
 * friend's building. The visit button is hidden on the player's own row. The picture arrives
 * through a callback.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using TMPro;

public class FacebookUserItem : EnhancedScrollerCellView
{
    public TextMeshProUGUI FriendName;
    public RawImage ProfilePicture;
    public TextMeshProUGUI FriendScore;
    public TextMeshProUGUI FriendRank;

    /// <summary>
    /// The last friend passed to Refresh; a null Refresh leaves this and the row contents
    /// unchanged.
    /// </summary>
    FacebookFriendData friend;

    public Image OwnPlayerBgImage;
    public TextColorChangePanel PlayerTextsPanel;

    public GameObject VisitButton;

    public void Refresh(FacebookFriendData friend)
    {
        if(friend == null)
        {
            return;
        }

        this.friend = friend;

        RefreshFriendName(friend.FacebookName);
        RefreshFriendScore(friend.Score);
        RefreshFriendRank(friend.Rank);
        RefreshBackgroundImage(friend.IsCurrentPlayer);
        RefreshVisitButton(friend.IsCurrentPlayer);
        // The picture is set through a callback, so it may arrive after the other fields are
        // written.
        friend.GetProfilePicture(texture => { if (this.friend == friend) RefreshProfilePicture(texture); });
    }

    void RefreshFriendName(string name)
    {
        if(FriendName != null)
        {
            FriendName.text = name;
        }
    }

    void RefreshFriendScore(long score)
    {
        if(FriendScore != null)
        {
            FriendScore.text = score.ToString();
        }
    }

    void RefreshFriendRank(long rank)
    {
        if(FriendRank != null)
        {
            FriendRank.text = rank.ToString();
        }
    }

    void RefreshProfilePicture(Texture texture)
    {
        if(ProfilePicture != null)
        {
            ProfilePicture.texture = texture;
            // A null texture hides the picture instead of showing an empty image.
            ProfilePicture.gameObject.SetActive(texture != null);
        }
    }

    void RefreshBackgroundImage(bool isOwnPlayer)
    {
        if(OwnPlayerBgImage != null)
        {
            OwnPlayerBgImage.gameObject.SetActive(isOwnPlayer);
        }
        if (PlayerTextsPanel != null)
        {
            PlayerTextsPanel.ChangeTextColors(!isOwnPlayer);
        }
    }

    public void RefreshVisitButton(bool isOwnPlayer)
    {
        if (VisitButton != null)
        {
            VisitButton.SetActive(!isOwnPlayer);
        }
    }

    // Called from editor
    public void OnVisitButtonClick()
    {
        // Matches the hidden visit button: no request is sent for the player's own row.
        if (friend.IsCurrentPlayer)
        {
            return;
        }

        // Falls back to the Facebook name when no player name is set.
        string playerName = friend.PlayerName ?? friend.FacebookName;
        NeighbourRequestManager.Instance.RequestFetchNeighbour(null, friend.FacebookId, playerName);
    }
}
