/*
 * Places a lock-on reticule and a target gauge on the canvas over a target transform and shows the
 * distance to it. Setting Target caches the target's PlayerHealth and PlayerPoise, plays a
 * scale-in for non-null targets, and switches between the free-aim pieces and the lock piece. Each
 * frame while a target is set, Update projects a point above the target into canvas space and
 * flips the gauge to the other side when it crosses targetFlipThreshold. It also writes the
 * distance and picks a lock sprite from the target's defensive state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameReticule : MonoBehaviour
{
    [Header("Color states")]
    public Color invulColor = Color.yellow;
    public Color normalColor = Color.white;
    public Color resistingColor = Color.blue;

    /// <summary>
    /// World units added to the target's height before projection, so the reticule sits above the
    /// target's position.
    /// </summary>
    public float reticuleOffsetY = 2f;

    [Header("Distance")]
    public Text distanceText;

    [Header("Reticule")]
    public GameObject reticuleLock;
    public GameObject reticuleTop;
    public GameObject reticuleLeft;
    public GameObject reticuleRight;
    public RectTransform reticuleRoot;
    [SerializeField]
    private Sprite invulReticule;
    [SerializeField]
    private Sprite blockingReticule;
    [SerializeField]
    private Sprite normalReticule;

    [Header("Target Gauge")]
    public RectTransform targetGauge;
    public float targetFlipThreshold;

    [Header("Misc")]
    public Transform rootTransform;
    public Canvas parentCanvas;
    public Camera parentCamera;
    /// <summary>
    /// True while the gauge sits right of the reticule with 0° rotation; false while it is mirrored
    /// to the left.
    /// </summary>
    bool targetGaugeFlipped = false;
    PlayerHealth targetHealth;
    PlayerPoise targetPoise;
    private Transform target;

    public Transform Target
    {
        get
        {
            return target;
        }
        set
        {
            // A null target still runs LockToTarget, which restores the free-aim pieces.
            // targetHealth and targetPoise keep their old values, but Update returns early without
            // a target.
            target = value;
            if (target != null)
            {
                this.targetHealth = target.GetComponent<PlayerHealth>();
                this.targetPoise = target.GetComponent<PlayerPoise>();
                AnimateOnLockon();
            }

            LockToTarget();
        }
    }

    public void Initialize()
    {
        // Goes through the setter so the free-aim layout is applied at start.
        Target = null;
    }

    void Update()
    {
        if (Target == null)
            return;

        Vector3 targetPos = Target.position;
        targetPos.y += reticuleOffsetY;

        Vector2 p = Utility.WorldToCanvas(parentCanvas, targetPos, parentCamera);

        // Change reticule root
        reticuleRoot.anchoredPosition = p;

        // At or right of the threshold, the gauge moves left of the reticule and is mirrored by a
        // 180° Y rotation. Left of it, the gauge moves right, unrotated. The flag makes each
        // switch run only on the frame of the crossing.
        if (p.x >= targetFlipThreshold)
        {
            if (targetGaugeFlipped)
            {
                Vector3 targetGaugeNewRotation = targetGauge.localEulerAngles;
                targetGaugeNewRotation.y = 180f;
                targetGauge.localEulerAngles = targetGaugeNewRotation;

                targetGaugeFlipped = false;

                Vector3 distanceTextPos = distanceText.GetComponent<RectTransform>().anchoredPosition;
                // Shifting the text by the gauge width and giving it the gauge's rotation keeps it
                // lined up with the mirrored gauge.
                distanceTextPos.x = -targetGauge.sizeDelta.x;
                distanceText.GetComponent<RectTransform>().anchoredPosition = distanceTextPos;
                distanceText.transform.localEulerAngles = targetGaugeNewRotation;
                distanceText.alignment = TextAnchor.MiddleLeft;
            }
        }
        else if (p.x <= targetFlipThreshold)
        {
            if (!targetGaugeFlipped)
            {
                Vector3 targetGaugeNewRotation = targetGauge.localEulerAngles;
                targetGaugeNewRotation.y = 0f;
                targetGauge.localEulerAngles = targetGaugeNewRotation;

                targetGaugeFlipped = true;

                Vector3 distanceTextPos = distanceText.GetComponent<RectTransform>().anchoredPosition;
                distanceTextPos.x = 0;
                distanceText.GetComponent<RectTransform>().anchoredPosition = distanceTextPos;
                distanceText.transform.localEulerAngles = targetGaugeNewRotation;
                distanceText.alignment = TextAnchor.MiddleRight;
            }
        }

        // Change gauge position
        Vector2 gaugeSizeDelta = new Vector2(targetGauge.sizeDelta.x * 0.5f, targetGauge.sizeDelta.y * 0.5f);
        // The gauge centre is offset by half its size so a corner meets the reticule point. For a
        // 200×40 gauge at p=(100,50), flipped gives (200,70) and unflipped gives (0,70).
        if (targetGaugeFlipped)
        {
            targetGauge.anchoredPosition = new Vector2(p.x + gaugeSizeDelta.x, p.y + gaugeSizeDelta.y);
        }
        else
        {
            targetGauge.anchoredPosition = new Vector2(p.x - gaugeSizeDelta.x, p.y + gaugeSizeDelta.y);
        }

        // Change distance value
        float distanceValue = Mathf.Clamp(Vector3.Distance(Target.position, rootTransform.position), 0f, Mathf.Infinity);
        // The distance is measured from rootTransform to the target's position without the height
        // offset and shown with one decimal, e.g. 12.345 shows as 12.3m.
        distanceText.text = string.Format("{0:F1}m", distanceValue);

        // Update colors
        UpdateReticuleColor();
    }

    /// <summary>
    /// Sprite priority: invulnerable first, then guard frames, hyper armor or blocking, otherwise
    /// normal. Nothing changes if the target has no PlayerHealth.
    /// </summary>
    void UpdateReticuleColor()
    {
        if (targetHealth == null)
            return;

        if (!targetHealth.CanTakeDamage)
        {
            // Target is invul
            reticuleLock.GetComponent<Image>().sprite = invulReticule;
        }
        else if (targetHealth.isGuardFraming || targetPoise.isHyperArmorActive || targetHealth.IsBlocking())
        {
            reticuleLock.GetComponent<Image>().sprite = blockingReticule;
        }
        else
        {
            reticuleLock.GetComponent<Image>().sprite = normalReticule;
        }
    }

    void ConfigReticuleColor(Color col)
    {

    }

    void AnimateOnLockon()
    {
        LeanTween_AnimateLockon();
    }

    /// <summary>
    /// Starts the lock piece at 5.25 times its size and shrinks it to normal over 0.1 s.
    /// </summary>
    void LeanTween_AnimateLockon()
    {
        LeanTween.cancel(this.gameObject);
        reticuleLock.transform.localScale = Vector3.one * 5.25f;
        float t = 0.1f;
        LeanTween.scale(reticuleLock, Vector3.one, t);
    }

    /// <summary>
    /// With a target, the root snaps to the target's projected position without reticuleOffsetY,
    /// which Update adds on the next frame, and only the lock piece and gauge are shown. Without a
    /// target, the root returns to the origin and the three free-aim pieces are shown.
    /// </summary>
    void LockToTarget()
    {
        if (Target != null)
        {
            Vector2 p = Utility.WorldToCanvas(parentCanvas, Target.position, parentCamera);

            reticuleRoot.anchoredPosition = p;

            reticuleTop.SetActive(false);
            reticuleLeft.SetActive(false);
            reticuleRight.SetActive(false);
            reticuleLock.SetActive(true);

            this.targetGauge.gameObject.SetActive(true);
        }
        else
        {
            reticuleRoot.anchoredPosition = Vector3.zero;

            reticuleTop.SetActive(true);
            reticuleLeft.SetActive(true);
            reticuleRight.SetActive(true);
            reticuleLock.SetActive(false);

            this.targetGauge.gameObject.SetActive(false);
        }
    }
}
