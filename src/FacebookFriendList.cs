/*
 * Shows a ranked list of the player's friends. Refresh checks login and the friends permission,
 * asking for it first if needed. When friends arrive it rebuilds Data and shows the scroll view.
 * The rank is each friend's position among the entries kept, in the order FacebookManager.Friends
 * provides them.
 */
using System.Collections.Generic;
using DoozyUI;
using EnhancedUI.EnhancedScroller;

public class FacebookFriendList : EnhancedListController
{
    public FacebookFriendList() {}

    /// <summary>
    /// Does nothing when the player is not logged in. Without the friends permission it asks for
    /// extra permissions first and fetches friends only if that request reports success.
    /// </summary>
    public void Refresh()
    {
        if (!FacebookManager.IsFacebookLoggedIn())
            return;

        if (FacebookManager.HasUserFriendsPermissions())
        {
            FacebookManager.GetFacebookFriends(FacebookFriendsArrived);
        }
        else
        {
            System.Action<bool> returnAction = (result) => {
                if (result)
                {
                    FacebookManager.GetFacebookFriends(FacebookFriendsArrived);
                }
            };
            FacebookManager.LoginForExtraPermissions(returnAction);
        }
    }

    private void FacebookFriendsArrived()
    {
        RefreshFriendList();
        ToggleVisibility(true);
    }

    /// <summary>
    /// Null entries and entries with a negative score are skipped, and a kept friend's rank is the
    /// count kept so far plus one. For example, scores 50, -1, 30 give ranks 1 and 2. The list is
    /// not sorted here.
    /// </summary>
    public void RefreshFriendList()
    {
        List<FacebookFriendData> friends = FacebookManager.Friends;
        if (friends == null)
        {
            return;
        }

        Data.Clear();
        for (int i = 0; i < friends.Count; ++i)
        {
            var friend = friends[i];
            if (friend == null) continue;
            if (friend.Score < 0) continue;

            friend.Rank = Data.Count + 1;
            Data.Add(friend);
        }

        ScrollView.ReloadData();
    }

    public void ToggleVisibility(bool show)
    {
        // Visibility is driven by the UIElement on the scroll view's object, not on this
        // component's own object.
        UIElement uiElement = ScrollView.GetComponent<UIElement>();
        UIUtil.ShowHideUiElement(uiElement, show, false);
    }

    #region EnhancedScroller Handling
    public override void RefreshCellViewData(EnhancedScrollerCellView cellView, int dataIndex, int cellIndex)
    {
        // Skips indexes past the end of Data, so drawing stops quietly if the list shrank before
        // the scroller reloaded.
        if (Data == null || dataIndex >= Data.Count)
        {
            return;
        }

        FacebookUserItem itemView = cellView as FacebookUserItem;
        FacebookFriendData data = Data[dataIndex] as FacebookFriendData;

        itemView.Refresh(data);
    }

    public override int GetNumberOfCells(EnhancedScroller scroller)
    {
        if (Data == null)
        {
            return 0;
        }
        return Data.Count;
    }
    #endregion
}
