/*
 * One static field tracks the selected card for all cards, so SetSelectedCard only redraws the
 * previous card and the new one. Init stores the illness and redraws the card. Refresh picks the
 * portrait by the illness's subclass and grays undiscovered cards with a material. Clicks on
 * undiscovered cards are ignored.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A card of the patient library: the illness's patient portrait and name once the illness is
/// discovered, grayed out with a question mark before. Tapping a discovered card selects it and shows
/// the illness details in the library panel.
/// </summary>
public class PatientLibraryCardItem : MonoBehaviour
{
    /// <summary>
    /// Shared by every card; null when nothing is selected.
    /// </summary>
    private static PatientLibraryCardItem selectedCard;

    public Image PatientPortrait;
    public TextMeshProUGUI IllnessNameText;
    public GameObject SelectedFrame;

    public IllnessType IllnessType { get; private set; }

    private void Start()
    {
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(CardClicked);
        }
    }

    public void Init(IllnessType illnessType)
    {
        IllnessType = illnessType;
        Refresh();
    }

    public void Refresh()
    {
        Illness illness = IllnessManager.GetIllnessByType(IllnessType);
        // An illness type with no definition leaves the card as it was, selection frame included.
        if (illness == null)
        {
            return;
        }

        bool discovered = IllnessManager.IsIllnessDiscovered(IllnessType);

        if (PatientPortrait != null)
        {
            PatientSubClass subClass = IllnessManager.GetPatientSubClassForIllness(IllnessType);
            PatientPortrait.sprite = PersonManager.GetPatientPortrait(subClass, IllnessType);
            // Null restores the Image's default material, so a card discovered later loses the
            // gray on its next Refresh.
            PatientPortrait.material = discovered ? null : ResourcesManager.Instance.GrayscaleMat;
        }

        if (IllnessNameText != null)
        {
            IllnessNameText.text = discovered ? illness.Name : "???";
        }

        RefreshSelection();
    }

    private void RefreshSelection()
    {
        if (SelectedFrame != null)
        {
            SelectedFrame.SetActive(selectedCard == this);
        }
    }

    public void CardClicked()
    {
        if (!IllnessManager.IsIllnessDiscovered(IllnessType))
        {
            return;
        }

        SetSelectedCard(this);
        UISingleton<PatientLibraryPanel>.Instance.PatientCardClicked(IllnessType);
    }

    public static void SetSelectedCard(PatientLibraryCardItem card)
    {
        // The old card is read before the field changes, so it can be redrawn without its frame;
        // passing null just clears the selection.
        PatientLibraryCardItem previous = selectedCard;
        selectedCard = card;

        if (previous != null)
        {
            previous.RefreshSelection();
        }

        if (card != null)
        {
            card.RefreshSelection();
        }
    }
}
