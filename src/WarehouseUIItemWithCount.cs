/*
 * Warehouse tile with a count: "x5" for an amount, or "3/5" (the stock red while short) for an
 * amount held against an amount required.
 */
using TMPro;

public class WarehouseUIItemWithCount : WarehouseUIItem
{
    public TextMeshProUGUI ItemCountText;

    public virtual void RefreshItemCount(int stocked, int required = -1, bool prependX = true)
    {
        if (ItemCountText == null)
        {
            return;
        }
        if (required < 0)
        {
            ItemCountText.text = (prependX ? "x" : string.Empty) + stocked;
            return;
        }
        string color = stocked >= required ? Constants.HexColorWhite : Constants.HexColorRed;
        ItemCountText.text = UIUtil.GetColoredText(color, stocked.ToString()) + "/" + required;
    }
}
