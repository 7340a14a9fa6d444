/*
 * Scene singleton that moves the world camera: it glides (or jumps) so that a world point is at
 * the centre of the screen, pans with the player's drag over the hospital's grid, animates the
 * zoom (the orthographic size, kept between HossimSettings.MinZoomLevel and MaxZoomLevel) over a
 * given time, frames the hospital for the paint shop preview and switches the world off while a
 * full-screen map covers it. It also holds the camera that draws the UI.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    private static CameraManager instance;

    public static CameraManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<CameraManager>();
            }
            return instance;
        }
    }

    public Camera UICamera;

    /// <summary>How far the camera stays from the point it looks at, along its view direction.</summary>
    public float CameraDistance = 50f;
    /// <summary>The part of the remaining way the camera covers each second while gliding.</summary>
    public float MoveSpeed = 5f;
    public float PaintShopPreviewZoomTime = 0.5f;

    private Camera worldCamera;

    private bool moving;
    private Vector3 targetPosition;

    private bool zooming;
    private float zoomFrom;
    private float zoomTo;
    private float zoomDuration;
    private float zoomElapsed;

    private bool cullingEverything;
    private int savedCullMask;

    private Camera WorldCamera
    {
        get
        {
            if (worldCamera == null)
            {
                worldCamera = Camera.main;
            }
            return worldCamera;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    private void Update()
    {
        if (moving)
        {
            Transform cam = WorldCamera.transform;
            cam.position = Vector3.Lerp(cam.position, targetPosition, MoveSpeed * Time.unscaledDeltaTime);
            if ((cam.position - targetPosition).sqrMagnitude < 0.0001f)
            {
                cam.position = targetPosition;
                moving = false;
            }
        }

        if (zooming)
        {
            zoomElapsed += Time.unscaledDeltaTime;
            float t = zoomDuration > 0f ? zoomElapsed / zoomDuration : 1f;
            WorldCamera.orthographicSize = Mathf.Lerp(zoomFrom, zoomTo, t);
            if (t >= 1f)
            {
                zooming = false;
            }
        }
    }

    /// <summary>
    /// Brings the target to the centre of the screen: gliding there over the next frames, or at
    /// once when animateCamera is false.
    /// </summary>
    public void AnimateCameraOverTarget(Vector3 target, bool animateCamera = true)
    {
        Transform cam = WorldCamera.transform;
        targetPosition = target - cam.forward * CameraDistance;
        moving = animateCamera;
        if (!animateCamera)
        {
            cam.position = targetPosition;
        }
    }

    /// <summary>Moves the camera along the floor by the offset, the point it looks at kept over the hospital's grid.</summary>
    public void PanCamera(Vector3 offset)
    {
        Transform cam = WorldCamera.transform;
        Vector3 target = cam.position + cam.forward * CameraDistance + offset;
        Vector3 first = GridManager.GetGridCellPhysicalCoordinates(0, 0);
        Vector3 last = GridManager.GetGridCellPhysicalCoordinates(GridManager.Instance.TotalGridWidth - 1, GridManager.Instance.TotalGridHeight - 1);
        AnimateCameraOverTarget(new Vector3(Mathf.Clamp(target.x, first.x, last.x), first.y, Mathf.Clamp(target.z, first.z, last.z)), false);
    }

    public void AnimateCameraZoom(float zoomLevel, float duration)
    {
        zoomFrom = WorldCamera.orthographicSize;
        zoomTo = Mathf.Clamp(zoomLevel, HossimSettings.MinZoomLevel, HossimSettings.MaxZoomLevel);
        zoomDuration = duration;
        zoomElapsed = 0f;
        zooming = true;
    }

    public Vector3 GetScreenCenter()
    {
        return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
    }

    /// <summary>Zooms all the way out over the hospital entrance, so the paints show on floors and walls.</summary>
    public void SetPreviewPaintShop()
    {
        GridCell entrance = Hospital.Instance.HospitalEntrance;
        if (entrance != null)
        {
            AnimateCameraOverTarget(entrance.Position, true);
        }
        AnimateCameraZoom(HossimSettings.MaxZoomLevel, PaintShopPreviewZoomTime);
    }

    /// <summary>The world camera draws nothing until ResetCameraCullMask.</summary>
    public void CullEverything()
    {
        if (!cullingEverything)
        {
            savedCullMask = WorldCamera.cullingMask;
            cullingEverything = true;
        }
        WorldCamera.cullingMask = 0;
    }

    public void ResetCameraCullMask()
    {
        if (cullingEverything)
        {
            WorldCamera.cullingMask = savedCullMask;
            cullingEverything = false;
        }
    }
}
