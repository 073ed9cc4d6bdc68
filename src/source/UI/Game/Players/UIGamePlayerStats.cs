/*
 * Drives a player's HUD bars for health, boost and stability, along with an enemy health bar and a
 * lose panel. Initialize binds to the split-screen player's PlayerHealth, PlayerBoost and
 * PlayerPoise change events, and SetTarget binds to an enemy's PlayerHealth. Each event handler
 * writes the new percentage straight into an Image fill. The damaged health bars trail behind:
 * each health event resets a half-second delay, and after it Update eases the damaged fill toward
 * the current percentage. When the player's health is depleted, the lose panel is activated once
 * and plays an animation chosen by session type.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class UIGamePlayerStats : MonoBehaviour
{
    [Header("Health Display")]
    public Image displayHealth;
    public Image displayHealthDamaged;
    public Image enemyDisplayHealth;
    public Image enemyDisplayHealthDamaged;

    [Header("Stability Display")]
    public Image displayStability;

    [Header("Boost Display")]
    public CanvasGroup boostGauge;
    public Image displayBoost;
    public float boostFadeDelay = 0.2f;
    public float boostFadeDuration = 0.1f;

    public string loseAnimation;
    public string loseAnimationSplitscreen;
    [Header("Overlays")]
    public float losePanelDelay = 5f;
    public float losePanelDuration = 2f;
    public GameObject losePanel;
    public Animation losePanelAnimation;

    [Header("Colors")]
    public Color colorBoostDefault;
    public Color colorBoostOverload;
    public Color colorBoostDelayed;
    public Color activeColor;

    PlayerHealth enemyHealth;
    PlayerHealth playerHealth;
    PlayerBoost playerBoost;
    PlayerPoise playerPoise;

    /// <summary>
    /// Seconds left before the damaged player bar starts catching up. Each health event resets it
    /// to 0.5, and AnimateHPBarDamage counts it down.
    /// </summary>
    float hpBarDamage_Delay = 0f;
    /// <summary>
    /// Same countdown as above, for the enemy's damaged bar.
    /// </summary>
    float enemyHPBarDamage_Delay = 0f;

    public void Initialize(int playerNumber)
    {
        // Damaged overlays start empty, so the first catch-up in Update grows them from zero
        // toward the current health.
        enemyDisplayHealthDamaged.fillAmount = 0;
        displayHealthDamaged.fillAmount = 0;

        GameObject playerObject = null;

        // A player object is looked up only in split-screen sessions. In any other session no
        // events are bound, and only the boost gauge reset below runs.
        if (GameSession.Instance.mpType == MultiplayerType.MultiplayerSplitScreen)
        {
            playerObject = GameMain.Players.GetPlayerGameObject(playerNumber);
        }

        if (playerObject != null)
        {
            // Health
            playerHealth = playerObject.GetComponent<PlayerHealth>();
            playerHealth.OnValueChanged += OnHealthChanged;

            // Boost
            playerBoost = playerObject.GetComponent<PlayerBoost>();
            playerBoost.OnValueChanged += OnBoostChanged;

            // Poise
            playerPoise = playerObject.GetComponent<PlayerPoise>();
            playerPoise.OnValueChanged += OnStabilityChanged;
        }

        // The gauge starts fully transparent and appears only once OnBoostChanged sees boost below
        // full or overloaded.
        boostGauge.alpha = 0;
        displayBoost.color = colorBoostDefault;
    }

    /// <summary>
    /// An object with a PlayerHealth is subscribed to, and the enemy bar is refreshed at once. Null
    /// unsubscribes and clears the enemy. A non-null object without PlayerHealth leaves the current
    /// enemy in place.
    /// </summary>
    public void SetTarget(GameObject targetObject)
    {
        if (targetObject != null)
        {
            PlayerHealth pH = targetObject.GetComponent<PlayerHealth>();
            if (pH != null)
            {
                enemyHealth = pH;
                enemyHealth.OnValueChanged += OnEnemyHealthChanged;

                // The handler ignores its argument and reads CurrentPercent itself, so this call
                // only syncs the bar with the new target.
                OnEnemyHealthChanged(0);
            }
        }
        else if (enemyHealth != null)
        {
            enemyHealth.OnValueChanged -= OnEnemyHealthChanged;
            enemyHealth = null;
        }
    }

    void OnHealthChanged(float value)
    {
        // Start Delay
        hpBarDamage_Delay = 0.5f;

        // Check
        if (displayHealth == null && displayHealthDamaged == null)
            return;

        Action<float> SetHealthBefore = (v) =>
        {
            if (displayHealth != null)
            {
                displayHealth.fillAmount = v;
            }
        };

        Action<float> SetHealthAfter = (v) =>
        {
            if (displayHealthDamaged != null)
            {
                displayHealthDamaged.fillAmount = v;
            }
        };

        displayHealth.fillAmount = playerHealth.CurrentPercent;

        if (playerHealth.Depleted)
        {
            // The activeSelf check starts the panel and its animation only once, even though later
            // health events still reach this branch while health is depleted.
            if (!losePanel.activeSelf)
            {
                losePanel.SetActive(true);
                
                // Split-screen with more than one human plays the split-screen animation; every
                // other case plays the standard one.
                if (GameSession.Instance.mpType == MultiplayerType.MultiplayerSplitScreen)
                {
                    if (GameSession.Instance.humanPlayers > 1)
                    {
                        losePanelAnimation.Play(loseAnimationSplitscreen);    
                    }
                    else
                    {
                        losePanelAnimation.Play(loseAnimation);
                    }
                }
                else
                {
                    losePanelAnimation.Play(loseAnimation);
                }
            }
        }
    }

    void OnEnemyHealthChanged(float value)
    {
        if (enemyHealth != null)
        {
            // Start Delay
            enemyHPBarDamage_Delay = 0.5f;

            // Check
            if (enemyDisplayHealth != null && enemyDisplayHealthDamaged == null)
                return;

            enemyDisplayHealth.fillAmount = enemyHealth.CurrentPercent;
        }
    }

    void OnBoostChanged(float value)
    {
        // The gauge stays fully visible while overloaded or below full. Cancelling the running
        // tween first stops a pending fade from hiding it.
        if (playerBoost.Overloaded || playerBoost.CurrentPercent < 1)
        {
            LeanTween.cancel(this.boostGauge.gameObject);
            this.boostGauge.alpha = 1f;
        }
        else
        {
            // At full boost the gauge fades to transparent over boostFadeDuration after
            // boostFadeDelay: with the defaults, a 0.2 s wait and then a 0.1 s fade.
            LeanTween.alphaCanvas(this.boostGauge, 0, boostFadeDuration).setDelay(boostFadeDelay);
        }

        if (playerBoost.Overloaded)
        {
            // Change boost color
            displayBoost.color = colorBoostOverload;
            // While overloaded, the bar shows OverloadPercent rather than the boost amount.
            displayBoost.fillAmount = playerBoost.OverloadPercent;
        }
        else
        {
            // Change boost color
            if (playerBoost.canRegen)
            {
                displayBoost.color = colorBoostDefault;
            }
            else
            {
                displayBoost.color = colorBoostDelayed;
            }

            displayBoost.fillAmount = playerBoost.CurrentPercent;
        }
    }

    void OnStabilityChanged(float value)
    {
        displayStability.fillAmount = playerPoise.CurrentPercent;
    }

    void Update()
    {
        AnimateHPBarDamage();

        if (enemyHealth != null)
        {
            AnimateEnemyHPBarDamage();
        }

    }

    /// <summary>
    /// After the delay, each frame moves the damaged fill a Time.deltaTime fraction of the
    /// remaining gap. At 60 fps that is about 1.7% per frame, so a drop from 1.0 to 0.5 eases to
    /// about 0.68 after one second.
    /// </summary>
    void AnimateHPBarDamage()
    {
        if (hpBarDamage_Delay > 0f)
        {
            // The frame that uses up the delay also returns, so easing starts on the next frame.
            hpBarDamage_Delay -= Time.deltaTime;
            return;
        }

        if (displayHealthDamaged != null && playerHealth != null)
        {
            displayHealthDamaged.fillAmount = Mathf.Lerp(displayHealthDamaged.fillAmount, playerHealth.CurrentPercent, Time.deltaTime);
        }
    }
    /// <summary>
    /// Same delayed easing as the player bar, driven by enemyHPBarDamage_Delay and the enemy's
    /// CurrentPercent.
    /// </summary>
    void AnimateEnemyHPBarDamage()
    {
        if (enemyHPBarDamage_Delay > 0f)
        {
            enemyHPBarDamage_Delay -= Time.deltaTime;
            return;
        }

        if (enemyDisplayHealthDamaged != null && playerHealth != null)
        {
            enemyDisplayHealthDamaged.fillAmount = Mathf.Lerp(enemyDisplayHealthDamaged.fillAmount, enemyHealth.CurrentPercent, Time.deltaTime);
        }
    }
}
