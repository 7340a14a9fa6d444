using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Convenience class for disabling all UI elements in the panel. Assumes that the panel has been setup already
/// with all heirarchy components to be grayed out; for example, if something is supposed to be grayed out,
/// placing it in an empty child node of the panel labeled "PanelGrayoutPanel" will make it toggleable, if supported.
/// </summary>
public class GrayoutPanel : MonoBehaviour {

    //regular components
    private Image[] images;
    private Material[] originalImageMaterials;

    //texts
    private TextMeshProUGUI[] text;
    private Color[] originalTextColors;
    [SerializeField] Color GrayTextColor = Color.gray;

    //buttons
    private Button[] buttons;
    [SerializeField] bool DisableButtons = true;
    
    private bool initialized;


    private void Awake() {
        Init();
    }

    private void Init() {
        
        if(initialized) { 
            return;
        }

        images = GetComponentsInChildren<Image>();

        originalImageMaterials = new Material[images.Length];
        for (int i = 0; i < images.Length; ++i) {
            originalImageMaterials[i] = images[i].material;
        }

        text = GetComponentsInChildren<TextMeshProUGUI>();

        originalTextColors = new Color[text.Length];
        for(int i = 0; i < text.Length; ++i) {
            originalTextColors[i] = text[i].color;
        }

        buttons = GetComponentsInChildren<Button>();

        initialized = true;
    }

    public void ToggleGray(bool gray) {
        if (!initialized) {
            Init();
        }
        ToggleImages(gray);
        ToggleText(gray);
        ToggleButtons(gray);
    }

    private void ToggleImages(bool gray) {
        for (int i = 0; i < images.Length && i < originalImageMaterials.Length; ++i) {
            images[i].material = gray ? ResourcesManager.Instance.GrayscaleMat : originalImageMaterials[i];
        }
    }

    private void ToggleText(bool gray) {
        for (int i = 0; i < text.Length && i < originalTextColors.Length; ++i) {
            text[i].color = gray ? GrayTextColor : originalTextColors[i];
        }
    }

    private void ToggleButtons(bool gray) {
        if(!DisableButtons) {
            return;
        }
        for(int i = 0; i < buttons.Length; ++i) {
            buttons[i].interactable = !gray;
        }
    }

}
