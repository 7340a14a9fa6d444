/*
 * Moves a ring of ListBox objects together as one circular scrolling list, driven by drag input or
 * by buttons. Start sizes the canvas from the main camera, then links the boxes into a closed loop
 * so each box knows its neighbours and its index. Each frame while drag input is enabled, the
 * mouse or first touch becomes a local-space delta that is handed to every box. On release a fling
 * distance and frame count go to every box. With alignToCenter the release also raises
 * needToAlignToCenter, which alignToCenterSlide clears after snapping the nearest box to the
 * centre.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ListPositionCtrl : MonoBehaviour
{
    public enum Direction { VERTICAL, HORIZONTAL }
    /// <summary>
    /// Set in Awake, so the instance that wakes last is the one reached through this field.
    /// </summary>
    public static ListPositionCtrl Instance;
    /// <summary>
    /// Starts true, so drag input is ignored until something clears it; the buttons still work.
    /// </summary>
    public bool touchInputDisabled = true;
    public bool controlByButton = false;
    public bool alignToCenter = false;
    /// <summary>
    /// Raised after a release when alignToCenter is on, and cleared only by alignToCenterSlide.
    /// </summary>
    [HideInInspector] public bool needToAlignToCenter;
    public ListBox[] listBoxes;
    public Button[] buttons;
    public Direction direction;
    // info on the canvas
    public float canvasDistance = 100f;
    /// <summary>
    /// Sets the spacing unit as half the canvas extent divided by this value, so the default 2
    /// gives a unit of a quarter of the canvas.
    /// </summary>
    public float divideFactor = 2f;
    /// <summary>
    /// Half the visible canvas size in the parent's local units, set by InitCanvasBounds.
    /// </summary>
    Vector2 _canvasMaxPos_L;
    
    Vector2 _unitPos_L;
    Vector2 _lowerBoundPos_L;
    Vector2 _upperBoundPos_L;
    Vector2 _shiftBoundPos_L;
    // controling mode
    bool _isTouchingDevice;

    // for touch recording
    Vector3 _startInputPos_L;
    Vector3 _lastInputPos_L;
    Vector3 _currentInputPos_L;
    /// <summary>
    /// Movement since the previous input frame; its last value also becomes the base of the fling
    /// on release.
    /// </summary>
    Vector3 _deltaInputPos_L;

    // for sliding effect
    public int slidingFrames = 35;
    /// <summary>
    /// Counts the frames the drag lasted; together with the drag distance it decides whether a
    /// release counts as fast.
    /// </summary>
    int _numofSlideFrames;
    [Range(0,1)]
    public float slidingFactor = 0.2f;
    [Range(-1,1)]
    public float angularity = 0.3f;

    public float scaleFactor = 0.32f;

    public Vector2 canvasMaxPos_L {
        get {
            return _canvasMaxPos_L;
        }
    }
    public Vector2 unitPos_L {
        get {
            return _unitPos_L;
        }
    }
    public Vector2 lowerBoundPos_L {
        get {
            return _lowerBoundPos_L;
        }
    }
    public Vector2 upperBoundPos_L {
        get {
            return _upperBoundPos_L;
        }
    }
    public Vector2 shiftBoundPos_L {
        get {
            return _shiftBoundPos_L;
        }
    }

    void Awake()
    {
        Instance = this;
        // Only these two platforms set the flag; on every other platform it keeps its default of
        // false and the mouse path is used.
        if (Application.platform == RuntimePlatform.WindowsEditor) {
            _isTouchingDevice = false;
        } else if (Application.platform == RuntimePlatform.Android) {
            _isTouchingDevice = true;
        }
    }
    void Start()
    {
        InitCanvasBounds();
        LinkListBoxes();
        if (!controlByButton) {
            for (int i = 0; i < buttons.Length; i++) {
                buttons[i].gameObject.SetActive(false);
            }
        }
        

    }

    public void InitCanvasBounds()
    {
        // Takes the difference between the world points of the screen's top-right and bottom-left
        // corners at canvasDistance, then halves it and divides by the parent's scale. Example: a
        // view 20 by 10 world units with parent scale 0.01 gives (1000, 500).
        _canvasMaxPos_L = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, Camera.main.pixelHeight, canvasDistance)) - Camera.main.ScreenToWorldPoint(new Vector3(0, 0, canvasDistance));
        _canvasMaxPos_L = new Vector2(_canvasMaxPos_L.x / (2 * transform.parent.lossyScale.x), _canvasMaxPos_L.y / (2 * transform.parent.lossyScale.y));

        _unitPos_L = _canvasMaxPos_L / divideFactor;
        // Integer division sets how many units the bounds lie from the centre. For 5 boxes, -5/2-1
        // = -3 and 5/2+1 = 3. For 4 boxes both ends start at 3 units and are pulled in by half a
        // unit below, giving -2.5 and 2.5.
        _lowerBoundPos_L = _unitPos_L * (-1 * listBoxes.Length / 2 - 1);
        _upperBoundPos_L = _unitPos_L * (listBoxes.Length / 2 + 1);
        _shiftBoundPos_L = _unitPos_L * 0.3f;
        if ((listBoxes.Length & 1) == 0) {
            _lowerBoundPos_L += _unitPos_L / 2;
            _upperBoundPos_L -= _unitPos_L / 2;
        }
    }
    void LinkListBoxes()
    {
        if (listBoxes == null) {
            return;
        }
        // Wraps at both ends so the boxes form a loop: with 3 boxes, box 0 gets box 2 as last and
        // box 1 as next. A single box is linked to itself. The index set here is later used by
        // ResetBoxPositions.
        for (int i = 0; i < listBoxes.Length; i++) {
            ListBox curBox = listBoxes[i];
            ListBox lastBox;
            ListBox nextBox;
            if (i == 0) {
                lastBox = listBoxes[listBoxes.Length-1];
            } else {
                lastBox = listBoxes[i-1];
            }
            if (i == listBoxes.Length-1) {
                nextBox = listBoxes[0];
            } else {
                nextBox = listBoxes[i+1];
            }
            curBox.lastListBox = lastBox;
            curBox.nextListBox = nextBox;
            curBox.listBoxID = i;
        }
    }

    void Update()
    {
        // Drag tracking runs only when the list is not button-driven and touch input has been
        // enabled.
        if (!controlByButton && !touchInputDisabled) {
            StoreInputPosition();
        }
        
    }

    public void StoreInputPosition()
    {
        if (!_isTouchingDevice) {
            storeMousePosition();
        } else {
            storeFingerPosition();
        }

    }
    void storeMousePosition()
    {
        if (Input.GetMouseButtonDown(0)) {
            // The screen point is taken to world space at canvasDistance, then divided by this
            // object's scale to match local units.
            _lastInputPos_L = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, canvasDistance));
            _lastInputPos_L = divideComponent(_lastInputPos_L, transform.lossyScale);
            _startInputPos_L = _lastInputPos_L;
            // A new press resets the frame count and stops any slide still running on the boxes.
            _numofSlideFrames = 0;

            foreach (ListBox listBox in listBoxes) {
                listBox.keepSliding = false;
            }
            
        } else if (Input.GetMouseButton(0)) {
            _currentInputPos_L =  Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, canvasDistance));
            _currentInputPos_L = divideComponent(_currentInputPos_L, transform.lossyScale);
            _deltaInputPos_L = _currentInputPos_L - _lastInputPos_L;
            foreach (ListBox listBox in listBoxes) {
                listBox.updatePosition(_deltaInputPos_L);
            }
            _lastInputPos_L = _currentInputPos_L;
            _numofSlideFrames++;
        } else if (Input.GetMouseButtonUp(0)) {

            setSlidingEffect();
            
        }
    }

    void storeFingerPosition()
    {
        // Only the first touch is read. Stationary and Canceled phases change nothing, so a
        // cancelled touch gives no fling.
        if (Input.touchCount == 0) {
            return;
        }
        if (Input.GetTouch(0).phase == TouchPhase.Began) {
            _lastInputPos_L = Camera.main.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, canvasDistance));
            _lastInputPos_L = divideComponent(_lastInputPos_L, transform.lossyScale);
            _startInputPos_L = _lastInputPos_L;
            _numofSlideFrames = 0;
            foreach (ListBox listBox in listBoxes) {
                listBox.keepSliding = false;
            }
        } else if (Input.GetTouch(0).phase == TouchPhase.Moved) {
            _currentInputPos_L =  Camera.main.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, canvasDistance));
            _currentInputPos_L = divideComponent(_currentInputPos_L, transform.lossyScale);
            _deltaInputPos_L = _currentInputPos_L - _lastInputPos_L;
            foreach (ListBox listBox in listBoxes) {
                listBox.updatePosition(_deltaInputPos_L);
            }
            _lastInputPos_L = _currentInputPos_L;
            _numofSlideFrames++;
        } else if (Input.GetTouch(0).phase == TouchPhase.Ended) {
            
            setSlidingEffect();
        }
    }

    void setSlidingEffect()
    {
        // The fling starts from the last frame's movement, while the total distance from the start
        // of the drag only decides whether it is fast.
        Vector3 tempDelta = _deltaInputPos_L;
        Vector3 tempDis = _lastInputPos_L - _startInputPos_L;
        bool isFast = isFastSliding(_numofSlideFrames, tempDis);

        // A fast delta is multiplied by 5. The frame counts below use integer division: with
        // slidingFrames 35, aligned slides last 35 frames when fast and 17 when slow, and other
        // slides last 70 and 35.
        if (isFast) {
            tempDelta *= 5f;
        }

        if (alignToCenter) {
            foreach (ListBox listBox in listBoxes) {
                listBox.setSlidingDistance(tempDelta, isFast ? slidingFrames : slidingFrames / 2);
            }

            needToAlignToCenter = true;
        } else {
            foreach (ListBox listBox in listBoxes) {
                listBox.setSlidingDistance(tempDelta, isFast ? slidingFrames * 2 : slidingFrames);
            }
        }        

        

    }

    /// <summary>
    /// A release is fast when the drag took fewer than 15 frames and moved more than two thirds of
    /// the half-canvas extent along the list axis. Example: with a canvas x of 1000 the threshold
    /// is about 666.7, so 700 units in 10 frames is fast, while any drag of 15 frames or more is
    /// not.
    /// </summary>
    bool isFastSliding(int frames, Vector3 distance)
    {

        if (frames < 15) {
            switch (direction) {
            case Direction.HORIZONTAL:
                if (Mathf.Abs(distance.x) > _canvasMaxPos_L.x * 2.0f / 3.0f) {
                    return true;
                } else {
                    return false;
                }
            case Direction.VERTICAL:
                if (Mathf.Abs(distance.y) > _canvasMaxPos_L.y * 2.0f / 3.0f) {
                    return true;
                } else {
                    return false;
                }
            }
        }
        return false;

    }

    public void alignToCenterSlide() {
        Vector3 delta = findDeltaPositionToCenter();
        foreach (ListBox listBox in listBoxes) {
            listBox.setSlidingDistance(delta, slidingFrames/2);
        }
        needToAlignToCenter = false;
    }

    /// <summary>
    /// Returns the negated local coordinate with the smallest magnitude, so adding it to every box
    /// puts the box nearest the centre at 0. Example: boxes at x 120 and -300 give -120.
    /// </summary>
    Vector3 findDeltaPositionToCenter()
    {
        float currentmin = float.PositiveInfinity;
        switch (direction) {
        case Direction.VERTICAL:
            for (int i = 0; i < listBoxes.Length; i++) {
                float deltaToCenter = -listBoxes[i].transform.localPosition.y;
                if (Mathf.Abs(deltaToCenter) < Mathf.Abs(currentmin)) {
                    currentmin = deltaToCenter;
                }
            }
            return new Vector3(0, currentmin, 0);
        case Direction.HORIZONTAL:
            for (int i = 0; i < listBoxes.Length; i++) {
                float deltaToCenter = -listBoxes[i].transform.localPosition.x;
                if (Mathf.Abs(deltaToCenter) < Mathf.Abs(currentmin)) {
                    currentmin = deltaToCenter;
                }
            }
            return new Vector3(currentmin, 0, 0);
        default:
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Divides each component separately; this undoes scale only, not rotation.
    /// </summary>
    Vector3 divideComponent(Vector3 dividend, Vector3 divisor)
    {
        return new Vector3(dividend.x / divisor.x, dividend.y / divisor.y, dividend.z / divisor.z);
    }
    public void nextContent()
    {
        // Every non-null box moves by one unit together; nextContent passes true and lastContent
        // passes false, and they are otherwise the same.
        for (int i = 0; i < listBoxes.Length; i++) {
            if (listBoxes[i] != null) {
                listBoxes[i].unitMove(1 , true );
            }
        }
    }
    public void lastContent()
    {
        for (int i = 0; i < listBoxes.Length; i++) {
            if (listBoxes[i] != null) {
                listBoxes[i].unitMove(1 , false );
            }
        }
    }

    /// <summary>
    /// Measures world-space position on the list axis rather than local position, skips null boxes,
    /// and never picks a box 10,000,000 or more units away.
    /// </summary>
    public ListBox GetListBoxNearestCenter()
    {
        if (listBoxes == null || listBoxes.Length == 0) {
            return null;
        }

        ListBox listBoxNearest = null;
        float min = 10000000;
        for (int i = 0; i < listBoxes.Length; i++) {
            ListBox listBox = listBoxes[i];
            if (listBox == null) {
                continue;
            }
            
            float dist;
            if (direction == Direction.HORIZONTAL) {
                dist = listBox.transform.position.x;
            } else {
                dist = listBox.transform.position.y;
            }
            dist = Mathf.Abs(dist);
            if (dist < min) {
                min = dist;
                listBoxNearest = listBox;
            }
        }

        return listBoxNearest;
    }

    public void RefreshListContent(ListBank bank)
    {
        for (int i = 0; i < listBoxes.Length; i++)
        {
            // Each box receives the bank before UpdateContent is called on it.
            if (listBoxes[i] != null)
            {
                listBoxes[i].SetListBank(bank);
                listBoxes[i].UpdateContent();
            }
        }
    }

    public void ResetBoxPositions()
    {
        for (int i =0; i < listBoxes.Length; i++)
        {
            if (listBoxes[i] != null)
            {
                // Uses the listBoxID assigned by LinkListBoxes in Start.
                listBoxes[i].SetInitialPosition(listBoxes[i].listBoxID);
            }
        }
    }

    /// <summary>
    /// True while any box still has keepSliding set; null boxes are skipped.
    /// </summary>
    public bool IsListMoving() {
        for (int i = 0; i < listBoxes.Length; i++) {
            if (listBoxes[i] != null && listBoxes[i].keepSliding) {
                return true;
            }
        }

        return false;
    }
}
