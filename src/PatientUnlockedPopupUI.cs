/*
 * Fills in the new-illness popup from the illness definition and shows it, then hides it again
 * when the player goes to the library. Refresh must run first: it stores the illness that
 * LibraryButtonClicked later opens, and it is the only method here that shows the popup. Each text
 * or image field is optional and is skipped when not assigned.
 */
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup shown when a new illness is discovered: the patient's portrait, the illness's name and
/// description and the rooms its patients visit. Its library button opens the patient library on
/// the illness.
/// </summary>
public class PatientUnlockedPopupUI : MonoBehaviour
{
    public Image PatientPortrait;
    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI IllnessNameText;
    public TextMeshProUGUI IllnessDescriptionText;
    public TextMeshProUGUI TreatmentRoomsText;

    /// <summary>
    /// Set only by a successful Refresh and read by LibraryButtonClicked.
    /// </summary>
    private IllnessType illnessType;

    public void Refresh(IllnessType illness)
    {
        Illness definition = IllnessManager.GetIllnessByType(illness);
        // An unknown illness leaves the popup and the stored illness unchanged, and the popup is
        // not shown.
        if (definition == null)
        {
            return;
        }
        illnessType = illness;

        if (PatientPortrait != null)
        {
            PatientSubClass subClass = IllnessManager.GetPatientSubClassForIllness(illness);
            PatientPortrait.sprite = PersonManager.GetPatientPortrait(subClass, illness);
        }
        if (TitleText != null)
        {
            TitleText.text = LocalizationManager.GetText("UI_PATIENT_UNLOCKED_TITLE_TEXT");
        }
        if (IllnessNameText != null)
        {
            IllnessNameText.text = definition.Name;
        }
        if (IllnessDescriptionText != null)
        {
            IllnessDescriptionText.text = definition.Description;
        }
        if (TreatmentRoomsText != null)
        {
            string rooms = string.Empty;
            // Joins room names with commas, so two rooms give "A, B"; a missing list leaves the
            // text empty.
            for (int i = 0; definition.RoomsToVisit != null && i < definition.RoomsToVisit.Count; i++)
            {
                rooms += (i > 0 ? ", " : string.Empty) + RoomDefinition.GetRoomName(definition.RoomsToVisit[i]);
            }
            TreatmentRoomsText.text = rooms;
        }

        ToggleVisibility(true);
    }

    public void LibraryButtonClicked()
    {
        ToggleVisibility(false);
        UISingleton<PatientLibraryPanel>.Instance.ToggleVisibility(true);
        UISingleton<PatientLibraryPanel>.Instance.PatientCardClicked(illnessType);
    }

    public void ToggleVisibility(bool show)
    {
        UIUtil.ShowHideUiElement(GetComponent<UIElement>(), show, false);
    }
}
