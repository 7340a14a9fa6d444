/*
 * One box of the ring that ListPositionCtrl scrolls. The box keeps its place along the list axis
 * of the controller's local space; boxes further from the centre are drawn smaller and bent off the
 * axis (scaleFactor, angularity). A box that passes one bound of the list is moved a whole ring
 * length to the other end and takes the content after its new neighbour, so the boxes show the
 * bank's items as an endless loop. Slides started by the controller run in Update.
 */
using TMPro;
using UnityEngine;

public class ListBox : MonoBehaviour
{
    public TextMeshProUGUI content;

    public int listBoxID;
    public ListBox lastListBox;
    public ListBox nextListBox;
    public bool keepSliding;

    int contentID;
    ListBank listBank;
    ListPositionCtrl ctrl;

    Vector3 slidingDistance;
    int slidingFramesLeft;

    ListPositionCtrl Ctrl {
        get {
            if (ctrl == null) {
                ctrl = GetComponentInParent<ListPositionCtrl>();
            }
            return ctrl;
        }
    }

    bool IsHorizontal {
        get {
            return Ctrl.direction == ListPositionCtrl.Direction.HORIZONTAL;
        }
    }

    /// <summary>
    /// Coordinate along the list axis.
    /// </summary>
    float Along(Vector3 v)
    {
        return IsHorizontal ? v.x : v.y;
    }

    void Update()
    {
        if (!keepSliding) {
            return;
        }
        // A finished slide may be followed by the snap to the centre; the snap gives every box the
        // same new slide, so this box still moves in this frame like the others.
        if (slidingFramesLeft == 0) {
            keepSliding = false;
            if (Ctrl.needToAlignToCenter) {
                Ctrl.alignToCenterSlide();
            }
            if (!keepSliding) {
                return;
            }
        }
        // Each frame covers slidingFactor of what is left; the last frame covers the rest, so a
        // slide always ends exactly at its distance.
        slidingFramesLeft--;
        Vector3 step = slidingFramesLeft == 0 ? slidingDistance : slidingDistance * Ctrl.slidingFactor;
        slidingDistance -= step;
        updatePosition(step);
    }

    /// <summary>
    /// Places box id at its starting place: ids run from the upper end of the axis down, and the
    /// box in the middle (id count / 2) shows content 0.
    /// </summary>
    public void SetInitialPosition(int id)
    {
        int count = Ctrl.listBoxes.Length;
        keepSliding = false;
        contentID = id - count / 2;
        PlaceAt(((count - 1) / 2f - id) * Along(Ctrl.unitPos_L));
        UpdateContent();
    }

    /// <summary>
    /// Moves the box by the delta's component along the list axis.
    /// </summary>
    public void updatePosition(Vector3 delta)
    {
        float pos = Along(transform.localPosition) + Along(delta);
        float ringLength = Along(Ctrl.unitPos_L) * Ctrl.listBoxes.Length;
        if (pos > Along(Ctrl.upperBoundPos_L)) {
            // Went past the upper end: now below the lowest box, which is the previous one.
            pos -= ringLength;
            contentID = lastListBox.contentID + 1;
            UpdateContent();
        } else if (pos < Along(Ctrl.lowerBoundPos_L)) {
            pos += ringLength;
            contentID = nextListBox.contentID - 1;
            UpdateContent();
        }
        PlaceAt(pos);
    }

    public void setSlidingDistance(Vector3 distance, int frames)
    {
        keepSliding = true;
        slidingDistance = distance;
        slidingFramesLeft = frames;
    }

    /// <summary>
    /// Slides the box by whole units, towards the upper end when upperDir is set; a slide still
    /// running is carried on.
    /// </summary>
    public void unitMove(int unit, bool upperDir)
    {
        Vector2 move = Ctrl.unitPos_L * (upperDir ? unit : -unit);
        Vector3 delta = IsHorizontal ? new Vector3(move.x, 0, 0) : new Vector3(0, move.y, 0);
        setSlidingDistance((keepSliding ? slidingDistance : Vector3.zero) + delta, Ctrl.slidingFrames / 2);
    }

    public void SetListBank(ListBank bank)
    {
        listBank = bank;
    }

    /// <summary>
    /// Shows the bank item of this box's content id, wrapped around the bank's length.
    /// </summary>
    public void UpdateContent()
    {
        if (listBank == null) {
            return;
        }
        int length = listBank.getListLength();
        if (length == 0) {
            return;
        }
        contentID = (contentID % length + length) % length;
        content.text = listBank.getListContent(contentID).ToString();
    }

    /// <summary>
    /// Sets the local position from the place along the axis, bending it off the axis by angularity
    /// and shrinking it by scaleFactor in proportion to its distance from the centre.
    /// </summary>
    void PlaceAt(float pos)
    {
        float t = pos / Along(Ctrl.upperBoundPos_L);
        float offAxis = -Ctrl.angularity * t * t;
        Vector2 unit = Ctrl.unitPos_L;
        float z = transform.localPosition.z;
        transform.localPosition = IsHorizontal ? new Vector3(pos, offAxis * unit.y, z) : new Vector3(offAxis * unit.x, pos, z);
        transform.localScale = Vector3.one * (1f - Ctrl.scaleFactor * Mathf.Abs(t));
    }
}
