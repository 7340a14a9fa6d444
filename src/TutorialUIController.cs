/*
 * Shows the guided tutorial's current frame and filters clicks while it runs. Awake records the
 * startup sibling order of chosen UI elements, links the next-frame button to the card's click
 * handler and collects advisor images; TutorialFinished later restores that order. Each frame
 * start refreshes the text panel, advisor, extra image, card buttons and world pointer from the
 * frame data, then re-points the arrow every frame for a short period. During a guided tutorial,
 * ShouldProcessClick accepts only always-clickable objects, the current target and objects matched
 * to it by name.
 */
using System.Collections;
using HardCodeLab;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class controls the tutorial display, which displays a big window with text, an advisor sprite, and a pointer arrow
/// </summary>
public class TutorialUIController : MonoBehaviour {
    public GameObject TutorialMasterTextPanel;
    public GameObject TutorialWorldPointer;
    public GameObject TutorialCard;
    public TMPro.TextMeshProUGUI TutorialCardText;
    public GameObject FullScreenCardButton;
    public GameObject NextFrameCardButton;
    public GameObject AdvisorImagesParent;
    /// <summary>
    /// Image components among the direct children of AdvisorImagesParent, in child order; the frame
    /// data's advisor type picks one of them, counting from one.
    /// </summary>
    private Image[] AdvisorImages;
    public GameObject TutorialAdvisorImage;
    public Image TutorialExtraImage;

    public GameObject[] AlwaysClickableObjects;

    [SerializeField]
    private bool keepUpdatingTutorialDisplay = false;

    [SerializeField]
    private GameObject[] UiElements = null;
    /// <summary>
    /// Sibling indices of UiElements captured in Awake, index for index, for RestoreUiOrdering.
    /// </summary>
    private int[] UiElementOrdering = null;

    /// <summary>
    /// Countdown for re-pointing the arrow: StartFixingArrow sets timer to arrowFixTimer, and
    /// Update calls FixArrow each frame until it runs out, about half a second for 0.5.
    /// </summary>
    private float timer = 0;
    private float arrowFixTimer = 0.5f;
    private bool fixArrowPos = false;

    public void Start()
    {
        TutorialAdvisorImage.gameObject.SetActive(false);
        TutorialMasterTextPanel.gameObject.SetActive(false);
    }

    public void HideTutorialDialog()
    {
        UIController.Instance.ToggleMainLeftRightButtons(true);
    }

    /// <summary>
    /// Besides hiding the dialog, this starts a new arrow re-pointing period.
    /// </summary>
    public void HideTutorialButtonClicked()
    {
        HideTutorialDialog();
        StartFixingArrow();
    }

    public void NewTutorialQuest(Quest currentQuest)
    {
        // No quest, or the testing setting, skips the quest UI changes.
        if (currentQuest == null || HossimSettings.IsTesting) {
            return;
        }
        UIController.Instance.QuestUIController.ToggleVisibility(false);
        UIController.Instance.QuestUIController.NewTutorialQuest();
    }

    public void TutorialCompleted()
    {
        UIController.Instance.QuestUIController.ToggleVisibility(false);
        HideTutorialDialog();
    }

    /// <summary>
    /// An unassigned UiElements array also returns before the card button link and advisor image
    /// loading.
    /// </summary>
    void Awake()
    {
        if (UiElements == null) return;
        UiElementOrdering = new int[UiElements.Length];
        for (int i = 0; i < UiElements.Length; i++) UiElementOrdering[i] = UiElements[i].transform.GetSiblingIndex();
        SetUpFullScreenButton();
        LoadAdvisorImages();
    }

    private void SetUpFullScreenButton()
    {
        var nextFrameButton = NextFrameCardButton.GetComponent<Button>();
        var cardBtn = TutorialCard.GetComponent<Button>();
        if (cardBtn != null && nextFrameButton != null)
        {
            // Clicking the next-frame button runs the card button's listeners, so both buttons act
            // alike.
            nextFrameButton.onClick.AddListener(() => cardBtn.onClick.Invoke());
        }
    }

    private void LoadAdvisorImages()
    {
        if (AdvisorImagesParent == null)
        {
            Debug.LogError("Cannot initialize advisor images: no parent object is assigned!");
            return;
        }
        // Children without an Image are skipped and the array is shrunk to the number found, so 4
        // children with 3 images give 3 entries, indexed in the order of the image children only.
        int nImages = AdvisorImagesParent.transform.childCount;
        AdvisorImages = new Image[nImages];
        int imageIndex = 0;
        for (int childIndex = 0; childIndex < nImages; childIndex++)
        {
            Transform child = AdvisorImagesParent.transform.GetChild(childIndex);
            Image image = child.GetComponent<Image>();
            if (image != null)
            {
                AdvisorImages[imageIndex++] = image;
            }
        }
        System.Array.Resize(ref AdvisorImages, imageIndex);
    }

    /// <summary>
    /// The rest of the UI is hidden and the first frame set up before TutorialManager is told the
    /// tutorial started.
    /// </summary>
    public void TutorialStarted()
    {
        UIController.Instance.HideAllUIElements();

        TutorialMasterTextPanel.gameObject.SetActive(true);
        FrameStarted();

        TutorialManager.Instance.TutorialStarted();
    }

    /// <summary>
    /// The sibling order is restored before the refresh, so UI elements return to their startup
    /// places.
    /// </summary>
    public void TutorialFinished()
    {
        TutorialMasterTextPanel.gameObject.SetActive(false);

        RestoreUiOrdering();
        UpdateTutorialUIElements();

        TutorialManager.Instance.TutorialFinished();
    }

    public void FrameStarted()
    {
        UpdateTutorialUIElements();
        StartFixingArrow();
        TutorialManager.Instance.TutorialFrameStarted();
    }

    public void UpdateTutorialPointerArrow()
    {
        TutorialMaster.tutorial.tmObject.ConfigurePointerArrow();
    }

    /// <summary>
    /// Reads layout and images from TutorialMaster's frame data, and text and target from
    /// TutorialManager. Card buttons show only when the target is the card or the next-frame
    /// button. A frame flagged to delay the arrow hides the next-frame button and shows it again
    /// after one second.
    /// </summary>
    private void UpdateTutorialUIElements()
    {
        UpdateWorldPointerArrow();
        var tutFrameData = TutorialMaster.tutorial.tmObject.frame_data;

        // Advisor:
        Vector2 rectPos = tutFrameData.tutorialFramePosition;
        string text = TutorialManager.Instance.GetCurrentTutorialText();
        text = FormatTutorialText(text);
        int advisorType = tutFrameData.advisorType;
        Vector2 advisorOffset = tutFrameData.advisorOffset;
        ShowAdvisorTextFrame(text, rectPos, advisorType, advisorOffset);

        // Extra image:
        Sprite extraImage = tutFrameData.extraImage;
        UpdateExtraImage(extraImage);

        // Card buttons:
        GameObject target = TutorialManager.Instance.GetCurrentTutorialTarget();
        bool cardButtonVisible = target == TutorialCard || target == NextFrameCardButton;
        ToggleCardButtons(cardButtonVisible);

        bool delayArrow = tutFrameData.delaySmallGreenArrow;
        if (delayArrow)
        {
            // Show the arrow a bit later:
            StartCoroutine(DelayShowArrow());
        }
    }

    private void ToggleCardButtons(bool show) {
        FullScreenCardButton.SetActive(show);
        NextFrameCardButton.gameObject.SetActive(show);
    }

    public IEnumerator DelayShowArrow() {
        UIUtil.ShowHideUiElement(NextFrameCardButton.GetComponent<DoozyUI.UIElement>(), false);

        yield return new WaitForSeconds(1f);
        UIUtil.ShowHideUiElement(NextFrameCardButton.GetComponent<DoozyUI.UIElement>(), true);
    }

    /// <summary>
    /// A zero position means no world pointer for this frame, so the pointer is hidden, though it
    /// is still moved there.
    /// </summary>
    private void UpdateWorldPointerArrow()
    {
        Vector3 worldPointerPosition = TutorialManager.Instance.GetWorldPointerPosition();
        TutorialWorldPointer.gameObject.SetActive(worldPointerPosition != default(Vector3));
        TutorialWorldPointer.transform.position = worldPointerPosition;
    }

    public void ShowAdvisorTextFrame(string text, Vector2 rectPos, int advisorType, Vector2 advisorOffset) {
        UpdateTextFrame(rectPos, text);
        UpdateAdvisorImage(advisorType, advisorOffset);
    }

    /// <summary>
    /// Null or empty text hides the whole panel; otherwise the panel is shown and moved to the
    /// frame's anchored position.
    /// </summary>
    private void UpdateTextFrame(Vector2 rectPos, string text) {
        if (text == null || text.Length == 0) {
            TutorialMasterTextPanel.gameObject.SetActive(false);
            return;
        }
        TutorialMasterTextPanel.gameObject.SetActive(true);

        TutorialCardText.text = text;
        TutorialCardText.gameObject.SetActive(true);

        var newRect = rectPos;
        TutorialMasterTextPanel.GetComponent<RectTransform>().anchoredPosition = newRect;
    }

    /// <summary>
    /// Fills placeholders {0}, {1} and {2} with the happy face, red cross and heart inline icons;
    /// null text is returned as is, since string.Format rejects a null format.
    /// </summary>
    private string FormatTutorialText(string text)
    {
        if (text == null) return text;
        text = string.Format(text, 
        UIUtil.GetInlineIcon(UIUtil.IconType.HappyFace),
        UIUtil.GetInlineIcon(UIUtil.IconType.RedCross),
        UIUtil.GetInlineIcon(UIUtil.IconType.Heart));
        return text;
    }

    /// <summary>
    /// Type 0 hides the advisor; otherwise it counts from one, so type 2 shows only
    /// AdvisorImages[1], and the advisor moves to the offset. A type past the image count hides
    /// every image but still shows the advisor object.
    /// </summary>
    private void UpdateAdvisorImage(int advisorType, Vector2 advisorOffset)
    {
        if (advisorType == 0)
        {
            TutorialAdvisorImage.gameObject.SetActive(false);
        }
        else
        {
            int type = advisorType - 1;
            for (int i = 0; i < AdvisorImages.Length; i++)
            {
                AdvisorImages[i].gameObject.SetActive(i == type);
            }

            TutorialAdvisorImage.gameObject.SetActive(true);

            var newRect = advisorOffset;
            var rectTransform = TutorialAdvisorImage.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = newRect;
        }
    }

    private void UpdateExtraImage(Sprite extraImage)
    {
        if (TutorialExtraImage != null)
        {
            TutorialExtraImage.sprite = extraImage;
            TutorialExtraImage.gameObject.SetActive(extraImage != null);
        }
    }

    /// <summary>
    /// The countdown ends on the frame the timer reaches zero, with no FixArrow call on that frame.
    /// </summary>
    void Update()
    {
        if (fixArrowPos)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                fixArrowPos = false;
            }
            else
            {
                FixArrow();
            }
        }

        // When enabled in the inspector, the text panel and arrow are refreshed every frame,
        // independent of the countdown.
        if (keepUpdatingTutorialDisplay)
        {
            // Have to grab this in case the frame position changes in between
            var frameData = TutorialMaster.tutorial.tmObject.frame_data;
            Vector2 rectPos = frameData.tutorialFramePosition;
            string text = TutorialManager.Instance.GetCurrentTutorialText();
            text = FormatTutorialText(text);
            UpdateTextFrame(rectPos, text);
            FixArrow();
        }
    }

    /*
     * Keeps re-pointing the tutorial arrow at the current target
     * for a short while after a frame starts.
     */
    private void StartFixingArrow()
    {
        // Without a current target, any running countdown is left unchanged.
        GameObject target = TutorialManager.Instance.GetCurrentTutorialTarget();
        if (target == null)
        {
            return;
        }

        timer = arrowFixTimer;
        fixArrowPos = true;
    }

    private void FixArrow()
    {
        TutorialMaster.tutorial.tmObject.PointArrowAtTarget();
    }

    // Restores the sibling ordering the UI elements had on startup
    private void RestoreUiOrdering()
    {
        if (UiElements == null) return;
        for (int i = 0; i < UiElements.Length; i++)
        {
            UiElements[i].transform.SetSiblingIndex(UiElementOrdering[i]);
        }
    }

    /// <summary>
    /// Null clicks are refused, and outside a guided tutorial every click passes. Otherwise
    /// always-clickable objects, a missing target and the target itself pass.
    /// </summary>
    public bool ShouldProcessClick(GameObject clickedObject)
    {
        if (clickedObject == null)
        {
            return false;
        }

        if (!TutorialManager.Instance.IsGuidedTutorialActive)
        {
            return true;
        }

        foreach (GameObject alwaysClickableObj in AlwaysClickableObjects)
        {
            if (alwaysClickableObj != null && alwaysClickableObj.Equals(clickedObject)) return true;
        }
        GameObject currentTarget = TutorialManager.Instance.GetCurrentTutorialTarget();
        if (currentTarget == null)
        {
            return true;
        }

        if (clickedObject.Equals(currentTarget))
        {
            return true;
        }

        // Allow click if clicked on a tutorial target's child object.
        if (clickedObject.name.StartsWith(currentTarget.transform.name)) // setup UI button sometimes auto suffixes with _Button
        {
            // A name starting with the target's name counts as a hit on the target, e.g. a target
            // named Menu accepts Menu_Button; this is reported as a list item tap.
            TutorialActionManager.ListItemTapped();
            return true;
        }
        else
        {
            // Only when child clicks are enabled, a click passes if some descendant of the target
            // has the same name as the clicked object, and is then reported as a child tap.
            if (TutorialManager.Instance.ShouldDetectChildClicks())
            {
                bool couldFind = currentTarget.transform.FindDeepChild(clickedObject.name) != null;
                if (couldFind)
                {
                    TutorialActionManager.TutorialTargetChildTapped();
                }
                return couldFind;
            }
            else
            {
                return false;
            }
        }
    }

    public bool CanSelectItem(IInfoObject infoItem)
    {
        return TutorialActionManager.CanSelectItem(infoItem);
    }

    /// <summary>
    /// Refreshes the display after frame data changes, only during a guided tutorial.
    /// </summary>
    public void TutorialFrameDataEdited()
    {
        if (TutorialManager.Instance.IsGuidedTutorialActive)
        {
            Debug.Log("Updated tutorial UI elements!");
            UpdateTutorialUIElements();
        }
    }
}
