/*
 * Shows the hospital beauty dialog, reading every figure afresh from AestheticsNeedManager each
 * time Refresh runs. ToggleVisibility is the way in: opening first lets the beauty tutorial take
 * over; otherwise it shows both DoozyUI elements, hides the main left and right buttons and
 * refreshes. Closing hides the elements and brings the buttons back. Every label is null-checked,
 * so an unassigned one is simply skipped.
 */
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Dialog of the hospital's beauty: the current beauty level with its treatment bonuses and the
/// hospital beauty against what the next level needs. The first time it is opened, the beauty
/// tutorial starts instead.
/// </summary>
public class BeautyLevelDialog : UISingleton<BeautyLevelDialog>
{
    /// <summary>
    /// The dialog and its mask, always shown and hidden together.
    /// </summary>
    private static readonly string[] DoozyUIElements = new string[]
    {
        "beauty_level_dialog",
        "beauty_level_mask"
    };

    public Image CurrentLevelIcon;
    public TextMeshProUGUI CurrentLevelName;
    public Image NextLevelIcon;
    public TextMeshProUGUI NextLevelName;
    public LoaderBar BeautyBar;
    public TextMeshProUGUI HappinessBonusText;
    public TextMeshProUGUI HealthBonusText;
    public TextMeshProUGUI IncomeBonusText;

    public void Refresh()
    {
        AestheticsNeedManager aesthetics = AestheticsNeedManager.Instance;
        BeautyQualityLevel currentLevel = aesthetics.GetCurrentBeautyQualityLevel();

        if (CurrentLevelIcon != null)
        {
            CurrentLevelIcon.sprite = aesthetics.GetCurrentBeautyQualityIcon();
        }

        if (CurrentLevelName != null)
        {
            CurrentLevelName.text = aesthetics.GetCurrentBeautyQualityName();
        }

        if (NextLevelIcon != null)
        {
            NextLevelIcon.sprite = aesthetics.GetNextBeautyQualityIcon();
        }

        if (NextLevelName != null)
        {
            NextLevelName.text = aesthetics.GetNextBeautyQualityName();
        }

        if (BeautyBar != null)
        {
            int beauty = aesthetics.HospitalBeautyValue;
            int currentRequired = aesthetics.GetBeautyLevelReqBeauty(currentLevel);
            int nextRequired = aesthetics.GetNextBeautyQualityReqBeauty();
            // The bar fills across the span between levels: with current requirement 100, next 300
            // and beauty 200, fill is (200-100)/(300-100) = 0.5. At the top level, or when the
            // next requirement is not above the current one, the bar is full, which also avoids
            // dividing by zero or a negative span.
            float fill = aesthetics.IsMaxBeautyQuality() || nextRequired <= currentRequired
                ? 1f
                : (float)(beauty - currentRequired) / (nextRequired - currentRequired);
            BeautyBar.ChangeBarFill(fill);
            // The text sets beauty against the next level's requirement, e.g. "200/300".
            BeautyBar.ChangeText(beauty + "/" + nextRequired);
        }

        SetBonusText(HappinessBonusText, currentLevel.TreatmentHappinessBonus);
        SetBonusText(HealthBonusText, currentLevel.TreatmentHealthBonus);
        SetBonusText(IncomeBonusText, currentLevel.TreatmentIncomeBonus);
    }

    private static void SetBonusText(TextMeshProUGUI label, float bonus)
    {
        if (label == null)
        {
            return;
        }

        // Negative bonuses are red; zero and positive are light green, and only positive ones get
        // a "+". P1 shows the fraction as a percentage with one decimal, so 0.05 reads about
        // "+5.0%".
        string color = bonus < 0f ? Constants.HexColorRed : Constants.HexColorLightGreen;
        label.text = UIUtil.GetColoredText(color, (bonus > 0f ? "+" : string.Empty) + bonus.ToString("P1"));
    }

    public void ToggleVisibility(bool show)
    {
        // When the tutorial starts, nothing is shown and Refresh does not run.
        if (show && TutorialActionManager.CheckBeautyTutorialStart())
        {
            return;
        }

        for (int i = 0; i < DoozyUIElements.Length; i++)
        {
            UIUtil.ShowHideUiElement(DoozyUIElements[i], show, false);
        }

        if (show)
        {
            UIController.Instance.ToggleMainLeftRightButtons(false);
            Refresh();
        }
        else
        {
            UIController.Instance.ToggleMainLeftRightButtons(true);
        }
    }
}
