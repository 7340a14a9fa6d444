/*
 * Defines the data row and the cell for one patient thought type in the advisor list.
 * PatientThoughtListData carries only the type. The cell's Init stores it and fills the status
 * text, a fixed title, the thought's icon and a counter bubble based on the thought manager's
 * alert count. Clicking the cell shows thought bubbles of that type, and the info button flips
 * showingThought and redraws the status text. The clear button removes all thoughts of the type,
 * refreshes the advisor UI and hides the bubbles.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class PatientThoughtListData
{
    public ThoughtType ThoughtType;

    public PatientThoughtListData(ThoughtType thoughtType)
    {
        ThoughtType = thoughtType;
    }
}

public class PatientThoughtListItem : EnhancedScrollerCellView
{
    public Image Image;
    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI StatusText;
    private ThoughtType thoughtType;

    public GameObject ThoughtCounterBubble;
    public TextMeshProUGUI ThoughtCounterText;

    /// <summary>
    /// Every Init sets this to true, and InfoButtonClicked inverts it.
    /// </summary>
    private bool showingThought;

    public void Start()
    {
        Button button = GetComponent<Button>();
        if (button != null)
        {
            // The listener is added once in Start, so each click reads whichever thoughtType the
            // most recent Init stored.
            button.onClick.AddListener(ListItemClicked);
        }
    }

    public void Init(ThoughtType thoughtType)
    {
        this.thoughtType = thoughtType;
        showingThought = true;

        RefreshShownText();
        RefreshTitleText();

        if (Image != null)
        {
            Image.sprite = PatientThoughtManager.GetSpriteForThought(this.thoughtType);
        }

        if (ThoughtCounterBubble != null)
        {
            var alertThoughts = PatientThoughtManager.Instance.GetPatientAlertThoughtsCount(this.thoughtType);
            // The bubble is hidden only for exactly one alert; a count of 0 or of 2 and up shows
            // it.
            if (alertThoughts == 1)
            {
                ThoughtCounterBubble.SetActive(false);
            }
            else
            {
                ThoughtCounterBubble.SetActive(true);

                if (ThoughtCounterText != null)
                {
                    var currentCount = alertThoughts.ToString();
                    // Counts above ten are capped in the label: 11 shows as "10+", while exactly
                    // 10 still shows "10".
                    if (alertThoughts > 10)
                    {
                        currentCount = "10+";
                    }

                    ThoughtCounterText.text = currentCount;
                }
            }
        }
    }

    private void RefreshShownText()
    {
        if (StatusText == null)
        {
            return;
        }

        string text = string.Empty;
        if (showingThought)
        {
            text = PatientThoughtManager.GetPatientThought(thoughtType).AdvisorString;
        }
        else
        {
            text = PatientThoughtManager.GetPatientThought(thoughtType).AdvisorString;
        }

        StatusText.text = text;
    }

    private void RefreshTitleText()
    {
        if (TitleText != null)
        {
            // The title is the same localized text for every thought type.
            TitleText.text = LocalizationManager.GetText("ADVISOR_UI_ATTENTION_REQUIRED_TEXT");
        }
    }

    public void ListItemClicked()
    {
        PatientThoughtDisplayManager.Instance.ShowThoughtBubbles(thoughtType);
    }

    public void InfoButtonClicked()
    {
        showingThought = !showingThought;
        RefreshShownText();
    }

    public void ClearButtonClicked()
    {
        // Thoughts are removed before the advisor UI is refreshed, so the refresh reads the state
        // after removal; the bubbles are hidden last.
        PatientThoughtManager.Instance.RemoveThoughtsOfType(thoughtType);
        UIController.Instance.AdvisorUIController.Refresh();
        PatientThoughtDisplayManager.Instance.HideThoughtBubbles();
    }
}
