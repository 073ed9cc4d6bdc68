/*
 * Stacks short-lived warning banners for one player, one per message type at a time. Initialize
 * binds to the split-screen player's health, boost and poise change events, which call ShowWarning
 * on damage, overload and destabilization. ShowWarning spawns a banner from the prefab, stacks it
 * above the newest live banner and slides it in. After warningDuration it destroys the banner and
 * frees its message type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIGameWarning : MonoBehaviour
{
    public const string HEALTH_CHANGED = "DAMAGED";
    public const string BOOST_DEPLETED = "OVERLOAD";
    public const string STABILITY_DEPLETED = "DESTABILIZED";
    public const string AMMO_DEPLETED = "NO AMMO";
    public const string ATTACK_PARRIED = "PARRIED";
    public const string ATTACK_BLOCKED = "BLOCKED";
    public const string GUARD_BREAK = "GUARD BREAK";

    public float heightPerWarning = 32f;
    public float warningDuration = 3f;
    public float spacing = 12f;

    public GameObject warningPrefab;

    /// <summary>
    /// Live banners in spawn order; the last entry is the one new banners stack above.
    /// </summary>
    List<GameObject> warnings;
    /// <summary>
    /// Messages that have a live banner. A repeat of any of them is dropped until its banner
    /// expires.
    /// </summary>
    List<string> shownWarningTypes;

    PlayerHealth playerHealth;
    PlayerBoost playerBoost;
    PlayerPoise playerPoise;
    /// <summary>
    /// Starts at maxValue and is compared with each health event's value to detect a drop.
    /// </summary>
    float lastKnownHealth;

    public void Initialize(int playerNumber)
    {
        warnings            = new List<GameObject>();
        shownWarningTypes   = new List<string>();

        GameObject playerObject = null;

        if  (GameSession.Instance.mpType == MultiplayerType.MultiplayerSplitScreen)
        {
            playerObject = GameMain.Players.GetPlayerGameObject(playerNumber);
        }
        
        if (playerObject != null)
        {
            // Health
            playerHealth = playerObject.GetComponent<PlayerHealth>();
            lastKnownHealth = playerHealth.maxValue;
            playerHealth.OnValueChanged += OnHealthChanged;

            // Boost
            playerBoost = playerObject.GetComponent<PlayerBoost>();
            playerBoost.OnValueChanged += OnBoostChanged;

            // Poise
            playerPoise = playerObject.GetComponent<PlayerPoise>();
            playerPoise.OnValueChanged += OnPoiseChanged;
        }   
    }

    /// <summary>
    /// Spawns warning UI
    /// </summary>
    public void ShowWarning(string warningMessage)
    {
        // Don't show warnings that have already been shown
        if (shownWarningTypes.Contains(warningMessage))
            return;

        GameObject warningObject = SpawnWarning(warningMessage);
        warningObject.SetActive(true);

        Vector2 targetPosition;
        Vector2 spawnPosition;

        RectTransform warningObjectRt = warningObject.GetComponent<RectTransform>();

        // The first banner starts 500 units right of x=0 and slides to the origin. Later ones sit
        // heightPerWarning + spacing above the newest banner: 32 + 12 = 44 with the defaults, so y
        // is 0, 44, 88 and so on. They start 500 right of that banner's current x and slide to x=0
        // over 0.2 s.
        if (warnings.Count == 0)
        {
            spawnPosition = Vector2.zero;
            targetPosition = Vector2.zero;

            targetPosition.x += 500;
        }
        else
        {
            RectTransform prevWarningObjectRt = warnings[warnings.Count-1].GetComponent<RectTransform>();

            spawnPosition = prevWarningObjectRt.anchoredPosition;
            spawnPosition.x = 0;
            spawnPosition.y += heightPerWarning;
            spawnPosition.y += spacing;

            targetPosition = prevWarningObjectRt.anchoredPosition;
            targetPosition.y += heightPerWarning;
            targetPosition.y += spacing;

            targetPosition.x += 500;
        }


        // Update position
        warningObjectRt.anchoredPosition = targetPosition;

        // Recorded before the timer is set, so the same message is rejected for the banner's whole
        // lifetime.
        shownWarningTypes.Add(warningMessage);

        // Animate
        LeanTween.move(warningObjectRt, spawnPosition, 0.2f);

        // Self destruct
        LeanTween.delayedCall(warningDuration, () =>
        {
            // Free up spots
            shownWarningTypes.Remove(warningMessage);
            // The remaining banners keep their positions. If the list empties, the next banner
            // starts again at y=0.
            warnings.Remove(warningObject);
            Destroy(warningObject);
        });

        // Add to list for management
        warnings.Add(warningObject);
    }

    /// <summary>
    /// Parents to this object while keeping local layout values, and writes the message upper-cased
    /// into the prefab's first child Text.
    /// </summary>
    GameObject SpawnWarning(string msg)
    {
        GameObject obj = Instantiate(warningPrefab);
        obj.transform.SetParent(transform, false);

        Text txt = obj.GetComponentInChildren<Text>();
        txt.text = msg.ToUpper();


        return obj;
    }

    void OnBoostChanged(float value)
    {
        // Boost
        if (playerBoost.Overloaded)
        {
            ShowWarning(BOOST_DEPLETED);
        }
    }

    /// <summary>
    /// Any drop below the stored value shows DAMAGED; a rise only updates the stored value.
    /// </summary>
    void OnHealthChanged(float value)
    {
        // Health
        if (value < lastKnownHealth)
        {
            ShowWarning(HEALTH_CHANGED);
        }

        // Update last known health
        lastKnownHealth = value;
    }

    void OnPoiseChanged(float value)
    {
        // Stability
        if (playerPoise.Depleted)
        {
            ShowWarning(STABILITY_DEPLETED);
        }
    }
}
