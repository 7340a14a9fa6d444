/*
 * Fills one leaderboard row from the values passed in and highlights the row belonging to the
 * viewing player. On every other row, the visit button requests that neighbour using the stored id
 * and name.
 */
using UnityEngine;
using TMPro;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;

public class PlayerLeaderboardListItem : EnhancedScrollerCellView {
	public TextMeshProUGUI IndexText;
	public TextMeshProUGUI PlayerNameText;
	public TextMeshProUGUI ReputationText;
	public TextMeshProUGUI LevelText;
	public TextMeshProUGUI BeautyText;
	
	public GameObject VisitButton;
	
	private string playerId;
	private string playerName;

	public Image OwnPlayerBgImage;
	public TextColorChangePanel PlayerTextsPanel;

	public void RefreshListItem(int index, string playerId, string playerName, long reputation, int level, int beauty, bool isOwnPlayer) {
		if(IndexText != null) {
			if(index < 0) {
				IndexText.text = "Unranked"; //sometimes handled as -1 to indicate not ranked yet.
            }
			else {
				// Ranks are zero-based, so index 0 is shown as "1.".
				IndexText.text = (index + 1) + ".";
            }
		}
		if(PlayerNameText != null) {
			PlayerNameText.text = playerName.Trim();
		}
		if(ReputationText != null) {
			ReputationText.text = reputation.ToString();
		}
		if(LevelText != null) {
			int displayLevel = PlayerProfile.GetUserDisplayLevel(level);
			LevelText.text = displayLevel.ToString();
		}
		if (BeautyText != null) {
			BeautyText.text = beauty.ToString();
			// The parent object holding the beauty text is shown only when beauty is above zero
			// and the beauty tutorial is completed.
			bool shown = beauty > 0 && TutorialManager.Instance.IsBeautyTutorialCompleted();
			BeautyText.transform.parent.gameObject.SetActive(shown);
		}
		// The player's own row hides the visit button.
		ToggleVisitButton(!isOwnPlayer);

		SetBgHighlight(index, isOwnPlayer);

        // Kept for VisitButtonClicked; since scroller cells are reused, each refresh overwrites
        // the player stored by the previous row.
        this.playerId = playerId;
		this.playerName = playerName;
	}

	public void SetBgHighlight(int index, bool isPlayer) {
		
		if(PlayerTextsPanel != null) {
			// Text colors switch on the inverse of isPlayer; the index argument is not used here.
			PlayerTextsPanel.ChangeTextColors(!isPlayer);
		}

		
        //using the enhanced scroller, we can just enable/disable the ownbg while scrolling
        if ( OwnPlayerBgImage != null) {
			OwnPlayerBgImage.gameObject.SetActive(isPlayer);
        }
	}

	public void ToggleVisitButton(bool shown) {
		if(VisitButton != null) {
			VisitButton.gameObject.SetActive(shown);
		}
	}

	public void VisitButtonClicked() {
		NeighbourRequestManager.Instance.RequestFetchNeighbour(playerId, null, playerName);
	}
}
