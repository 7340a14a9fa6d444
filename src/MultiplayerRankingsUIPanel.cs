/*
 * Drives a rankings panel with tabs for the league group, the global leaderboard, Facebook friends
 * and all leagues. The league group and global Show methods only request data from a manager, and
 * the matching Arrived callbacks fill the list, switch the tab and show the panel, so those tabs
 * change only once data returns. Tabs are chosen by casting MultiplayerRankingsPanelContent to an
 * index into ContentPanels, so the array order must match that enum.
 */
using DoozyUI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerRankingsUIPanel : MonoBehaviour
{

	[SerializeField]
	private AllLeaguesListController AllLeaguesList;
	[SerializeField]
	private LeagueGroupListController LeagueGroupList;
	[SerializeField]
	private GlobalLeaderboardList GlobalLeaderboardListController;
	[SerializeField]
	private FacebookFriendList FacebookListController;
	[SerializeField]
	private Image CurrentLeagueSprite;
	[SerializeField]
	private TextMeshProUGUI CurrentLeagueName;
	[SerializeField]
	private LoaderBar LeagueEndTimer;
	[SerializeField]
	private GameObject LoginToFbPanel;
	[SerializeField]
	private GameObject[] ContentPanels;
	[SerializeField]
	private GameObject[] LeagueControlButtons;
	[SerializeField]
	private GameObject ConnectedToFbPanel;
	
	/// <summary>
	/// When both panels are assigned, exactly one of the login prompt and the connected panel is
	/// active, depending on the current login state.
	/// </summary>
	private void RefreshFacebookPanel() 
	{
		var connected = FacebookManager.IsFacebookLoggedIn();
		
		if (LoginToFbPanel != null) 
		{
			LoginToFbPanel.gameObject.SetActive(!connected);
		}
		
		if (ConnectedToFbPanel != null) 
		{
			ConnectedToFbPanel.gameObject.SetActive(connected);
		}
	}

	/// <summary>
	/// Shows or hides all league control buttons together, skipping empty slots.
	/// </summary>
	public void RefreshLeagueButtons()
	{
		bool showLeagueButtons = LeagueManager.Instance.CanPlayerAccessLeagues();
		for (int i = 0; i < LeagueControlButtons.Length; i++)
		{
			var button = LeagueControlButtons[i];
			if (button != null)
			{
				button.SetActive(showLeagueButtons);
			}
		}
	}

	private void RefreshCurrentLeagueDisplay()
	{
		if (CurrentLeagueName != null)
		{
			string name = LeagueManager.Instance.CurrentLeague.Name;
			CurrentLeagueName.text = name;
		}
		if (CurrentLeagueSprite != null)
		{
			var medalSprite = ResourcesManager.Instance.GetLeagueMedal(LeagueManager.Instance.CurrentLeagueIndex);
			CurrentLeagueSprite.sprite = medalSprite;
		}
	}

	/// <summary>
	/// Runs on every physics step, so the countdown text is rewritten continuously rather than on a
	/// separate timer.
	/// </summary>
	public void FixedUpdate()
	{
		RefreshLeagueTimer();
	}

	private void RefreshLeagueTimer()
	{
		if (LeagueEndTimer == null)
		{
			return;
		}

		double toUnixTime = TimeManager.GetSecondsUntil(LeagueManager.Instance.LeagueEndTime);
		string formatted = StringUtil.GetTimeString((float)toUnixTime, true);
		LeagueEndTimer.ChangeText(formatted);
	}


	public void ShowLeagueGroup()
	{
		LeagueManager.Instance.RequestOwnGroupData();
	}

	/// <summary>
	/// Callback for the group requested by ShowLeagueGroup; it also refreshes the current league's
	/// name and medal.
	/// </summary>
	public void OwnLeagueGroupDataArrived(List<LeaderboardPlayerContainer> leagueGroup)
	{
		if(LeagueGroupList != null)
		{
			LeagueGroupList.RefreshData(leagueGroup);
		}
		RefreshCurrentLeagueDisplay();
		
		SwitchDisplay((int)MultiplayerRankingsPanelContent.LeagueGroup);
		ToggleVisibility(true);
	}

	public void ShowGlobalLeaderboard()
	{
		NeighbourRequestManager.Instance.RequestLeaderboard();
	}

	public void GlobalLeaderboardDataArrived(GetLeaderboardResponseData leaderboardData)
	{
		if(GlobalLeaderboardListController != null)
		{
			GlobalLeaderboardListController.LeaderboardDataArrived(leaderboardData);
		}

		SwitchDisplay((int)MultiplayerRankingsPanelContent.Global);
		ToggleVisibility(true);
	}

	public void ServerFacebookDataArrived()
	{
		if( FacebookListController != null)
		{
			FacebookListController.RefreshFriendList();
		}
	}

	/// <summary>
	/// The friends tab opens whether or not the user is logged in; the list is refreshed only when
	/// logged in.
	/// </summary>
	public void ShowFacebookList()
	{
		SwitchDisplay((int)MultiplayerRankingsPanelContent.FriendsList);
		ToggleVisibility(true);
		if(!FacebookManager.IsFacebookLoggedIn())
		{
			return;
		}
		FacebookListController.Refresh();
	}

	public void LoginToFbButtonClicked()
	{
		ToggleVisibility(false);
		GenericAdvisorDialog.Instance.ShowFacebookLoginInfoDialog();
	}

	/// <summary>
	/// Unlike the other Show methods, this switches tabs without changing panel visibility and uses
	/// the league list the manager already holds.
	/// </summary>
	public void ShowAllLeagues()
	{
		SwitchDisplay((int)MultiplayerRankingsPanelContent.AllLeagues);
		if(AllLeaguesList != null)
		{
			AllLeaguesList.RefreshList(LeagueManager.Instance.AllLeagues);
		}
	}

	private void SwitchDisplay(int targetPanel)
	{
		// Out-of-range indexes are clamped: with four panels, 7 selects the last one and -1 the
		// first.
		targetPanel = Mathf.Clamp(targetPanel, 0, ContentPanels.Length-1);

		for(int i = 0; i < ContentPanels.Length; i++)
		{
			if(ContentPanels[i] != null)
			{
				ContentPanels[i].SetActive(i == targetPanel);
			}
		}
	}

	public void ToggleVisibility(bool show)
    {
		var element = GetComponent<UIElement>();
		UIUtil.ShowHideUiElement(element,show,false);
    }

	// lifecycle events	
	public void OnShow() 
	{
		// The login state is read again each time the panel is shown.
		RefreshFacebookPanel();
	}
	
	public void OnHide() 
	{

	}
}
