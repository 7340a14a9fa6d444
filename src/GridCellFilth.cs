/*
 * A pooled marker that shows filth on one grid cell. Init places it at the cell, parents it and
 * picks a look from the cell coordinates, and SetFilth sizes it by filth level. FixedUpdate hides
 * the sprite while the cell cannot get filthy.
 */
using UnityEngine;

public class GridCellFilth : MonoPoolObject
{
    public static string[] DefinedFilthColors = { "#31C128FF", "#0BB600FF", "#2FC709FF" };
    public const int DefinedFilthImages = 3;
    private GridCell gridCell;
    public SpriteRenderer image;

    private void FixedUpdate()
    {
        // Runs every physics step, but SetActive is called only when the wanted state differs from
        // the current one.
        bool shouldDisplayGfx = ShouldDisplayGraphics();
        if (shouldDisplayGfx != image.gameObject.activeSelf)
        {
            image.gameObject.SetActive(shouldDisplayGfx);
        }
    }

    public void Init(GridCell cell)
    {
        gridCell = cell;

        if (gridCell == null)
        {
            return;
        }

        Vector3 position = gridCell.Position;
        if (HossimSettings.ShouldRaiseCellFilth)
        {
            position += HossimSettings.CellFilthRaiseOffset;
        }

        transform.position = position;
        transform.parent = GameController.Instance.FilthParent.transform;
        SetImage();
    }

    public void SetFilth(float filth)
    {
        if (gridCell == null)
        {
            return;
        }

        // Below MediumCellFilth the scale stays 0, so the marker is invisible although still
        // active.
        Vector3 scale = new Vector3(0f, 0f, 0f);
        if (filth >= HossimSettings.HighCellFilth)
        {
            scale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        else if (filth >= HossimSettings.MediumCellFilth)
        {
            scale = new Vector3(0.55f, 0.55f, 0.55f);
        }

        transform.localScale = scale;
    }

    private bool ShouldDisplayGraphics()
    {
        if (gridCell == null)
        {
            return false;
        }

        return gridCell.CanGetFilthy;
    }

    private void SetImage()
    {
        if (gridCell == null)
        {
            return;
        }

        int imageIndex = 0;
        // The look comes from the coordinates, so a cell keeps the same one each time. For
        // example, GridX 1 and GridY 1 give (5 + 2) % 3 = 1, and GridX 0 and GridY 1 give 2. With
        // three colours, the colour index equals this value.
        imageIndex = gridCell.GridX * 5 + gridCell.GridY * 2;
        imageIndex %= 3;
        int colorIndex = imageIndex % DefinedFilthColors.Length;
        Color filthColor = UIUtil.HexToColor(DefinedFilthColors[colorIndex]);

        if (image != null)
        {
            image.sprite = ResourcesManager.Instance.GetCellFilthSprite(imageIndex);
            image.color = filthColor;
        }
    }
}
