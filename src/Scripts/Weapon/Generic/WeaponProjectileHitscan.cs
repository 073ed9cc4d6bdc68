/*
 * Fires instant-hit beams: each shot sphere-casts per origin, draws a fading line, spawns hit
 * effects and applies range damage that falls off with distance. FireCoroutine spends ammo,
 * repeats FireProjectile either every frame for duration seconds or projectilePerShot times at
 * shotInterval, then waits shotDelay, clears isFiring and resets the hit-once list. FireProjectile
 * aims and casts through two private overloads that report the struck object and its distance,
 * then scores the hit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponProjectileHitscan : WeaponProjectile
{
	[Header("Hitscan")]
	public bool direct = true;
	/// <summary>
	/// When set, an object is damaged at most once per FireCoroutine run; hitObjects is cleared at
	/// its end.
	/// </summary>
	public bool hitOnlyOnce;
	public float distanceMax = 100.0f;
	public float spherecastRadius = 0.1f;
    [Range(0, 1)]
    public float distanceUntilFalloff;
    [Tooltip("If not None, the raycast will start from this Transform, but the visual will still be rendered in the projectileOrigins.")]
    public Transform raycastOrigin;

    [Header("Hitscan Animation")]
    public string triggerAnim;

    [Header("Hitscan Duration")]
    public bool durationBased = true;
	public float duration = 1.0f;

	public float lineFadeDuration = 0.25f;
	public float lineSizeStart = 1.0f;
	public float lineSizeEnd = 2.0f;
	public Material lineMaterial;

	public GameObject damageFX;

	public System.Action onProjectileDestroyed;

	protected List<GameObject> hitObjects;
	protected List<GameObject> renderedLines;

	protected PlayerAnimation playerAnimation;

	/// <summary>
	/// Example: distanceMax 100 and distanceUntilFalloff 0.4 start the falloff at 40.
	/// </summary>
	public float damageFalloffStartDistance {
		get { return distanceMax * distanceUntilFalloff; }
	}

	public override void Initialize (WeaponBase baseWeapon)
	{
		base.Initialize (baseWeapon);

		playerAnimation = Utility.GetComponent<PlayerAnimation>(playerRoot);

		renderedLines = new List<GameObject>();
		hitObjects = new List<GameObject>();
	}

	public override void FireStop ()
	{
		isFiring = false;

		// Fire stop now only prevents the coroutine from continuing
	}

	protected override IEnumerator FireCoroutine ()
	{
        if (Get<WeaponAmmunition>() != null)
            Get<WeaponAmmunition>().ConsumeAmmo();

        if (projectileOrigin.Count > 0)
        {
            if (durationBased)
            {
                // Fires once per frame; yielding ii, an ordinary value, waits one frame. At 60 fps
                // a duration of 1 gives about 61 shots, and a duration of 0 still gives one.
                for (float ii = 0; ii <= duration; ii += Time.deltaTime)
                {
                    for (int i = 0; i < projectileOrigin.Count; i++)
                        projectileParticle[i].Play();
                    FireProjectile();

                    yield return ii;
                }
            }
            else
            {
                for (int ii = 0; ii < projectilePerShot; ii++)
                {
                    for (int i = 0; i < projectileOrigin.Count; i++)
                        projectileParticle[i].Play();
                    FireProjectile();

                    yield return new WaitForSeconds(shotInterval);
                }
            }
        }

        // Reached even with no origins, so isFiring is still cleared after shotDelay.
        yield return new WaitForSeconds(shotDelay);
        isFiring = false;
        
		hitObjects.Clear ();
	}

	public override void FireProjectile ()
	{
		GameObject hitObject = null;
		float distanceForCurrentHit = 0.0f;
		
		// The helper overwrites both refs for each origin, so with several origins the last
		// non-floor hit is the one scored.
		FireProjectile(ref hitObject, ref distanceForCurrentHit);

		bool isObjectValid = hitObject != null && hitObject != playerRoot;

		if (hitOnlyOnce && hitObjects.Contains(hitObject))
			isObjectValid = false;

		if (isObjectValid) 
		{
			PlayerHealth playerHealth = hitObject.GetComponent<PlayerHealth>();

			if (playerHealth != null && playerHealth.CanTakeDamage) 
			{
                // Linear falloff from damageFalloffStartDistance to distanceMax. Example:
                // distanceMax 100, start 50, hit at 75 gives 1 − 25/50 = 0.5, so 20 health damage
                // becomes 10; closer than 50 the multiplier is 1.
                float multiplier = 1.0f - ((distanceForCurrentHit - damageFalloffStartDistance) / (distanceMax - damageFalloffStartDistance));

				if (distanceForCurrentHit < damageFalloffStartDistance)
					multiplier = 1.0f;

                float health = healthDamagePerProjectile * multiplier;
				float stability = stabilityDamagePerProjectile * multiplier;
				float knockback = knockbackPerProjectile * multiplier;

				// Each value is kept between 1 and 9001, so a hit past distanceMax, where the
				// multiplier turns negative, still deals 1 of each.
				health = Mathf.Clamp(health, 1.0f, 9001.0f);
				stability = Mathf.Clamp(stability, 1.0f, 9001.0f);
				knockback = Mathf.Clamp(knockback, 1.0f, 9001.0f);

				// Hit - projectile damage
				PlayerNetwork player = playerRoot.GetComponent<PlayerNetwork>();
				// Damage is applied only through the shooter's PlayerNetwork engine; without one
				// the hit does nothing beyond hit-once bookkeeping.
				if (player != null)
                    player.Engine.OnRangeAttackConnect(playerRoot, hitObject, playerHealth.deflection, health, stability, knockback, playerRoot.transform.forward);
			}

			if (hitOnlyOnce)
				hitObjects.Add (hitObject);
		}
	}

	private void FireProjectile (ref GameObject target, ref float distance)
	{
		// Used only for the length of the miss line, e.g. 100 gives 90.
		float maxRaycastDistance = distanceMax - 10.0f;

        // The literal string "null" switches the animation off.
        if (triggerAnim != "null")
            playerAnimation.PlayOverrideableAnimation(triggerAnim);

        for (int i = 0; i < projectileOrigin.Count; i++)
        {
            Transform origin = projectileOrigin[i];
            Transform renderOrigin = origin;

            Vector3 direction = origin.forward;
            if (raycastOrigin != null)
                renderOrigin = raycastOrigin;

            // With direct aim on a lock, both transforms turn toward the target and the ray
            // direction runs from raycastOrigin, when set, to the target.
            if (Get<WeaponLogic>().isLockedOn && direct)
            {
                origin.LookAt(Get<WeaponLogic>().lockTarget.transform);
                renderOrigin.LookAt(Get<WeaponLogic>().lockTarget.transform);
                direction = Get<WeaponLogic>().lockTarget.transform.position - renderOrigin.position;
            }

            // Inside minimum range the lock aim is discarded and everything faces the player's
            // forward.
            if (IsWithinMinimumRange())
            {
                direction = playerRoot.transform.forward;
                renderOrigin.transform.forward = direction;
                origin.transform.forward = direction;
            }

            // Arguments go in swapped order against the callee's parameter names, so there the ray
            // starts at raycastOrigin when set and the line is drawn from the projectile origin,
            // as the tooltip describes.
            FireProjectile(renderOrigin, origin, direction.normalized, maxRaycastDistance, ref target, ref distance);
        }
	}

	private void FireProjectile (Transform origin, Transform renderOrigin, Vector3 direction, float maxRaycastDistance, ref GameObject target, ref float distance)
	{
		bool hitPlayer = false;

        RaycastHit hit;
        Ray ray = new Ray(origin.position, direction);

        // No maxDistance is passed, so the cast is unbounded; when it hits nothing, no line or
        // effect is drawn.
        if (Physics.SphereCast(ray, spherecastRadius, out hit))
        {
            // hitPlayer is set for any hit other than the shooter, player or not.
            if (hit.collider.gameObject != playerRoot)
            {
                hitPlayer = true;

                PlayerHealth playerHealth = hit.collider.gameObject.GetComponent<PlayerHealth>();
                // A player that cannot take damage gets no line or effect; any non-player surface
                // does.
                if (playerHealth != null)
                {
                    if (playerHealth.CanTakeDamage)
                    {
                        StartCoroutine(RenderLine(renderOrigin.position, hit.point, lineFadeDuration));
                        ShowFX(hit.point, playerRoot.transform.rotation);
                    }
                }
                else
                {
                    StartCoroutine(RenderLine(renderOrigin.position, hit.point, lineFadeDuration));
                    ShowFX(hit.point, playerRoot.transform.rotation);
                }
            }

            // Only when the cast hit the shooter: a miss line runs straight along direction for
            // maxRaycastDistance.
            if (!hitPlayer)
            {
                StartCoroutine(RenderLineMiss(renderOrigin.position, renderOrigin.position + (direction * maxRaycastDistance), lineFadeDuration));
            }

            if (hit.collider != null)
            {
                // Floor hits still draw a line but are never reported as targets.
                if (hit.collider.gameObject.tag != "Floor")
                {
                    target = hit.collider.gameObject;
                    distance = Vector3.Distance(hit.point, origin.position);
                }
            }
        }
	}

	private void ShowFX (Vector3 position, Quaternion rotation)
	{
		// Spawned with the shooter's rotation and tinted with the base weapon's colour scheme when
		// the effect has WeaponColor.
		GameObject fxObject = Instantiate (damageFX, position, rotation) as GameObject;
		if (fxObject.GetComponent<WeaponColor> ()) 
		{
			fxObject.GetComponent<WeaponColor> ().Colorize (baseWeapon.gameObject.GetComponent<WeaponColor> ().colorScheme);
		}
	}

	protected virtual void ColorizeLine (LineRenderer lineRenderer) 
	{
		lineRenderer.material = lineMaterial;
		lineRenderer.numCapVertices = 6;

		WeaponColor weaponColor = Get<WeaponColor>(); 
		if(weaponColor != null && projectileUseWeaponColor)
		{
			lineRenderer.material.SetColor("_TintColor", weaponColor.colorScheme[4]);

			if(weaponColor.limitGlowLuminosity)
			{
				ColorHSL colorHSL = ColorHSL.FromRGB (lineRenderer.material.GetColor ("_TintColor"));

				// Tints darker than 0.25 luminosity switch the line to an alpha-blended particle
				// shader.
				if(colorHSL.luminosity < 0.25f)
					lineRenderer.material.shader = Shader.Find ("Particles/Alpha Blended");
			}
		}
	}

	public IEnumerator RenderLine(Vector3 start, Vector3 end, float time)
	{
		GameObject line = new GameObject ();
		line.name = gameObject.name + " shot";

		renderedLines.Add (line);

		LineRenderer lineRenderer = line.AddComponent<LineRenderer> ();

		ColorizeLine (lineRenderer);

		lineRenderer.SetPosition(0, start);
		lineRenderer.SetPosition(1, end);

		float elapsedTime = 0.0f;
		float offset = 0.0f;

        float startingSize = lineSizeStart;
        float targetSize = lineSizeEnd;

        Color startingColor = lineRenderer.material.GetColor("_TintColor");
        Color currentColor = startingColor;
        Color targetColor = startingColor;
        targetColor.a = 0.0f;

        // Width grows from lineSizeStart to lineSizeEnd and tint alpha falls to zero over time
        // seconds; with the defaults 1 to 2 over 0.25 s, at 0.125 s the width is 1.5 and alpha is
        // halved. The texture scrolls one unit per second, and a time of zero or less jumps
        // straight to the final state.
        while (elapsedTime < time) 
        {
            lineRenderer.widthMultiplier = Mathf.Lerp(startingSize, targetSize, elapsedTime / time);
            currentColor = Color.Lerp(startingColor, targetColor, elapsedTime / time);
            lineRenderer.material.SetColor("_TintColor", currentColor);

            offset -= Time.deltaTime;
            lineRenderer.material.mainTextureOffset = new Vector2(offset, 1);

            elapsedTime += Time.deltaTime;

            yield return true;
        }

        lineRenderer.widthMultiplier = targetSize;
        lineRenderer.material.SetColor("_TintColor", targetColor);
        renderedLines.Remove(line);

        Destroy(line);

		// Raised once per line, so a shot drawing lines from several origins raises it several
		// times.
		if (onProjectileDestroyed != null)
			onProjectileDestroyed.Invoke ();
	}

	public IEnumerator RenderLineMiss(Vector3 start, Vector3 end, float time)
	{
		GameObject line = new GameObject ();
		line.name = gameObject.name + " shot";

		renderedLines.Add (line);

		LineRenderer lineRenderer = line.AddComponent<LineRenderer> ();

		ColorizeLine (lineRenderer);

		lineRenderer.SetPosition(0, start);
		lineRenderer.SetPosition(1, end);

		float elapsedTime = 0.0f;
		float offset = 0.0f;

        float startingSize = lineSizeStart;
        float targetSize = lineSizeEnd;

        Color startingColor = lineRenderer.material.GetColor("_TintColor");
        Color currentColor = startingColor;
        Color targetColor = startingColor;
        targetColor.a = 0.0f;

        // Differs from RenderLine only here: the far end starts fully transparent.
        lineRenderer.endColor = targetColor;

        while (elapsedTime < time)
        {
            lineRenderer.widthMultiplier = Mathf.Lerp(startingSize, targetSize, elapsedTime / time);
            currentColor = Color.Lerp(startingColor, targetColor, elapsedTime / time);
            lineRenderer.material.SetColor("_TintColor", currentColor);

            offset -= Time.deltaTime;
            lineRenderer.material.mainTextureOffset = new Vector2(offset, 1);

            elapsedTime += Time.deltaTime;

            yield return true;
        }

        lineRenderer.widthMultiplier = targetSize;
        lineRenderer.material.SetColor("_TintColor", targetColor);
        renderedLines.Remove(line);

        Destroy(line);

        if (onProjectileDestroyed != null)
			onProjectileDestroyed.Invoke ();
	}
}
