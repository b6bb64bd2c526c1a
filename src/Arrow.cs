/*
 * Places a marker just in front of the camera's near plane each frame so it indicates a target
 * transform. If the target projects inside a pixel margin and is in front of the camera, an
 * on-screen frame is drawn over it, and its alpha and corner size depend on distance. Otherwise an
 * off-screen arrow is pinned to the inner edge of that margin and turned toward the target. Awake
 * caches the per-renderer material instances, and SetAlpha edits those instances later. Nothing is
 * positioned until Target is set, and myCamera must be assigned.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
    [SerializeField]
    public Transform Target;

    [SerializeField]
    private float yOffset = 0.2f;
    [SerializeField]
    private float maxDistance = 50f;
    [SerializeField]
    private float minDistance = 20f;
    [SerializeField]
    private float maxFade = 1f;
    [SerializeField]
    private float minSize = 0.1f;
    [SerializeField]
    private float maxSize = 1f;
    [SerializeField]
    private float realBorder = 100f;

    [SerializeField]
    private Renderer[] myRenderers;
    [SerializeField]
    private Material[] myMaterials;
    [SerializeField]
    private Camera myCamera;

    [SerializeField]
    private GameObject offScreenGO;
    [SerializeField]
    private GameObject onScreenGO;
    [SerializeField]
    private Transform[] onScreenCorners;

    [SerializeField]
    private float minFade;

    private bool rotateOffScreenArrow = true;
    private bool rotateOnScreenArrow = false;

    /// <summary>
    /// Last alpha pushed to the materials, so SetAlpha runs only when wantedFade changes.
    /// </summary>
    private float currentFade;
    private float wantedFade;

    /// <summary>
    /// Set only in the on-screen branch; while off-screen the last on-screen size keeps being
    /// applied to the corners.
    /// </summary>
    private float wantedSize;

    private void Awake()
    {
        // Includes inactive children. Reading .material gives each renderer its own material
        // instance, so fading does not alter the shared asset.
        myRenderers = GetComponentsInChildren<Renderer>(true);
        myMaterials = new Material[myRenderers.Length];
        for (int i = 0; i < myRenderers.Length; i++)
        {
            myMaterials[i] = myRenderers[i].material;
        }
        onScreenGO.SetActive(false);
        offScreenGO.SetActive(false);
    }

    /// <summary>
    /// Replaces the whole colour, alpha included, on every renderer.
    /// </summary>
    public void SetColor(Color color)
    {
        foreach (var item in myRenderers)
        {
            item.material.color = color;
        }
    }

    /// <summary>
    /// Only toggles renderers; Update keeps moving and rotating the marker while hidden.
    /// </summary>
    public void SetVisible(bool visible)
    {
        foreach (var item in myRenderers)
        {
            item.enabled = visible;
        }
    }

    void Update()
    {
        if (Target != null)
        {
            PositionArrow();
        }
    }

    void PositionArrow()
    {
        var screenPoint = myCamera.WorldToScreenPoint(Target.transform.position + Vector3.up * yOffset);
        // Converts to pixels relative to this camera's own viewport so split-screen rects work;
        // the offset is added back before ScreenToWorldPoint.
        screenPoint.x -= myCamera.pixelRect.x;
        screenPoint.y -= myCamera.pixelRect.y;

        // 0 at minDistance or nearer, 1 at maxDistance or farther. With the defaults, 35 units
        // gives 0.5.
        var inverseLerpFactor = Mathf.InverseLerp(minDistance, maxDistance, Vector3.Distance(myCamera.transform.position, Target.transform.position));

        Vector3 offset = Target.transform.position - myCamera.transform.position;
        // Needed because WorldToScreenPoint returns a mirrored point for targets behind the
        // camera, which could otherwise look on-screen.
        var isBehindCam = Vector3.Dot(myCamera.transform.forward, offset) < 0;

        var onScreen = false;

        Vector3 distance;
        if (screenPoint.x > myCamera.pixelWidth - realBorder || screenPoint.x < realBorder || screenPoint.y > myCamera.pixelHeight - realBorder || screenPoint.y < realBorder || isBehindCam)
        {
            onScreen = false;
            wantedFade = 1f;
            // Angle of the ray from the viewport centre to the projected point.
            float theta = Mathf.Atan2(screenPoint.y - myCamera.pixelHeight / 2, screenPoint.x - myCamera.pixelWidth / 2);
            float distanceOne;
            float distanceTwo;
            // distanceOne starts at the left or right inner border and distanceTwo is the height
            // of the ray there. Width 800, height 600, border 100, 45°: distanceOne=300,
            // distanceTwo=300 exceeds 200, so both become 200.
            if (screenPoint.x - myCamera.pixelWidth / 2 > 0f)
            {
                distanceOne = myCamera.pixelWidth / 2 - realBorder;
                distanceTwo = distanceOne * Mathf.Tan(theta);
            }
            else
            {
                distanceOne = -myCamera.pixelWidth / 2 + realBorder;
                distanceTwo = distanceOne * Mathf.Tan(theta);
            }

            if (distanceTwo > myCamera.pixelHeight / 2 - realBorder)
            {
                distanceTwo = myCamera.pixelHeight / 2 - realBorder;
                distanceOne = distanceTwo / Mathf.Tan(theta);
            }

            if (distanceTwo < -myCamera.pixelHeight / 2 + realBorder)
            {
                distanceTwo = -myCamera.pixelHeight / 2 + realBorder;
                distanceOne = distanceTwo / Mathf.Tan(theta);
            }

            // The projection is mirrored behind the camera, so the edge point is flipped to the
            // opposite side.
            if (isBehindCam)
            {
                distanceOne = -distanceOne;
                distanceTwo = -distanceTwo;
            }
            distanceOne += myCamera.pixelRect.x;
            distanceTwo += myCamera.pixelRect.y;
            // Depth is nearClipPlane + 0.1 so the marker sits just beyond the near plane.
            distance = myCamera.ScreenToWorldPoint(new Vector3(distanceOne + myCamera.pixelWidth * 0.5f, distanceTwo + myCamera.pixelHeight * 0.5f, myCamera.nearClipPlane + 0.1f));
        }
        else
        {
            wantedFade = Mathf.Lerp(minFade, maxFade, inverseLerpFactor);
            wantedSize = Mathf.Lerp(maxSize, minSize, inverseLerpFactor);

            onScreen = true;
            var x = screenPoint.x + myCamera.pixelRect.x;
            var y = screenPoint.y + myCamera.pixelRect.y;
            distance = myCamera.ScreenToWorldPoint(new Vector3(x, y, myCamera.nearClipPlane + 0.1f));
        }

        transform.position = distance;

        float angle;
        // The on-screen frame does not rotate by default. π/2 (straight up) yields zero Z rotation
        // after the -90° below.
        if ((onScreen && rotateOnScreenArrow) || (!onScreen && rotateOffScreenArrow))
        {
            if (isBehindCam)
            {
                angle = Mathf.Atan2(-(screenPoint.y - myCamera.pixelHeight / 2), -(screenPoint.x - myCamera.pixelWidth / 2));
            }
            else
            {
                angle = Mathf.Atan2(screenPoint.y - myCamera.pixelHeight / 2, screenPoint.x - myCamera.pixelWidth / 2);  
            }
        }
        else
        {
            angle = Mathf.PI / 2f;
        }

        // Subtracting 90° maps an angle pointing straight up to zero rotation.
        transform.localEulerAngles = new Vector3(0f, 0f, angle * Mathf.Rad2Deg - 90f);
        if (currentFade != wantedFade)
        {
            currentFade = wantedFade;
            SetAlpha(wantedFade);
        }

        SetOnScreenSize(wantedSize);

        ToggleOnScreen(onScreen);
    }

    /// <summary>
    /// Calls SetActive only when the state actually differs.
    /// </summary>
    void ToggleOnScreen(bool onScreen)
    {
        if (onScreenGO.activeSelf != onScreen)
        {
            onScreenGO.SetActive(onScreen);
        }

        if (offScreenGO.activeSelf != !onScreen)
        {
            offScreenGO.SetActive(!onScreen);
        }
    }

    void SetAlpha(float alpha)
    {
        foreach (var item in myMaterials)
        {
            var c = item.color;
            c.a = alpha;
            item.color = c;
        }
    }

    /// <summary>
    /// Needs at least four corners, ordered top-left, top-right, bottom-right, bottom-left; size is
    /// the half-extent.
    /// </summary>
    void SetOnScreenSize(float size)
    {
        onScreenCorners[0].localPosition = new Vector3(-size, size, 0f);
        onScreenCorners[1].localPosition = new Vector3(size, size, 0f);
        onScreenCorners[2].localPosition = new Vector3(size, -size, 0f);
        onScreenCorners[3].localPosition = new Vector3(-size, -size, 0f);
    }
}
