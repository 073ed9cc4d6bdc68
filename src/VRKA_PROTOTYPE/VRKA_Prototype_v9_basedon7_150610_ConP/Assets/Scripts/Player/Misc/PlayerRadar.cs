/*
 * Each LateUpdate finds colliders within radius of this object and raises OnDetectProjectile at
 * most once per frame if any collider's GameObject name contains "Missile"; the Image prefab
 * fields and Initialize play no part in that scan.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerRadar : MonoBehaviour
{
    public float radius;

    public Image radarObjectPrefab;
    public Image enemyRadarObjectPrefab;

    public Action OnDetectProjectile;

    public void Initialize()
    {
    }

	private void LateUpdate()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, radius);
        foreach (Collider collider in colliders)
        {
            if(collider == null)
            {
                continue;
            }
            
            if(!collider.gameObject.name.Contains("Missile"))
            {
                continue;
            }

            if (OnDetectProjectile != null)
            {
                OnDetectProjectile();
            }

            // Stops at the first match, so subscribers get one call per frame however many
            // matching colliders are in range.
            break;
        }
    }
}
