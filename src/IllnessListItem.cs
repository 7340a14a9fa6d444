/*
 * Base list row that shows an illness's name and portrait. Refresh stores the data and then
 * updates both parts. Subclasses can override Refresh and add their own fields after calling the
 * base.
 */
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IllnessListItem : EnhancedScrollerCellView
{
    public TextMeshProUGUI IllnessNameText;
    public Image IllnessImage;

    /// <summary>
    /// Set by Refresh and read by both update steps; with null data the name and image are left as
    /// they were.
    /// </summary>
    protected IllnessListData data;

    public IllnessListItem()
    {

    }

    public virtual void Refresh(IllnessListData data)
    {
        this.data = data;

        RefreshIllnessName();
        RefreshIllnessImage();
    }

    private void RefreshIllnessName()
    {
        if (data == null)
        {
            return;
        }

        if (IllnessNameText != null)
        {
            // The name comes from IllnessManager's lookup by type, not from the row data itself.
            IllnessNameText.text = IllnessManager.GetIllnessByType(data.IllnessType).Name;
        }
    }

    private void RefreshIllnessImage()
    {
        if (data == null)
        {
            return;
        }

        if (IllnessImage != null)
        {
            // The portrait is fetched from ResourcesManager by illness type each time the row
            // refreshes.
            Sprite sprite = ResourcesManager.Instance.GetIllnessPortrait(data.IllnessType);
            IllnessImage.sprite = sprite;
        }
    }

    public void ToggleVisibility(bool show)
    {
        gameObject.SetActive(show);
    }
}
