/*
 * Attaches extra objects to a weapon's shoulder and folds them into the weapon. AddMountedObject
 * registers each object; when it carries a WeaponShoulderObject, its firing port and particle join
 * the weapon's projectile origins and particles. Its WeaponColor parts are merged into the
 * weapon's own WeaponColor so that one recolouring covers them. DestroyAllMountedObjects destroys
 * every registered object.
 */
using System.Collections.Generic;

using UnityEngine;

[RequireComponent (typeof (WeaponBase))]
public class WeaponShoulderMount : WeaponComponent
{
    private WeaponProjectile projectile;
    private WeaponColor color;
    public List<GameObject> mountedObjects;

    public override void Initialize (WeaponBase baseWeapon)
    {
        base.Initialize (baseWeapon);

        projectile = this.Get<WeaponProjectile> ();
        color = this.Get<WeaponColor> ();
    }

    public void DestroyAllMountedObjects ()
    {
        // Destroys the objects but leaves their entries in mountedObjects and in the projectile
        // and colour lists they were merged into.
        for (int i = 0; i < mountedObjects.Count; i++) {
            Destroy (mountedObjects [i]);
        }
    }

    public void AddMountedObject (GameObject mountedObject)
    {
        WeaponShoulderObject shoulderObject = mountedObject.GetComponent<WeaponShoulderObject> ();
        if (shoulderObject != null) {
            // mounting up a projectile weapon
            if (projectile != null) {
                if (shoulderObject.firingPort != null)
                    projectile.projectileOrigin.Add (shoulderObject.firingPort);
                if (shoulderObject.firingParticle != null)
                    projectile.projectileParticle.Add (shoulderObject.firingParticle);
            }

            // take this shoulder objects renderers and add them as WeaponColor children
            AddRenderers (mountedObject);
        }

        // Objects without a WeaponShoulderObject are still tracked here for destruction, but
        // nothing of theirs is merged into the weapon.
        mountedObjects.Add (mountedObject);
    }

    private void AddRenderers (GameObject obj)
    {
        // Falls back to a WeaponColor on this GameObject when Initialize found none.
        if (color == null)
            color = GetComponent<WeaponColor> ();

        WeaponColor objColor = obj.GetComponent<WeaponColor> ();
        if (objColor == null) {
            return;
        }

        // Copies the entries across, so objColor's own lists stay unchanged and the weapon's
        // WeaponColor also drives those parts from now on.
        for (int i = 0; i < objColor.renderers.Count; i++) {
            color.renderers.Add (objColor.renderers [i]);
        }

        for (int i = 0; i < objColor.particles.Count; i++) {
            color.particles.Add (objColor.particles [i]);
        }

        for (int i = 0; i < objColor.addAccent.Count; i++) {
            color.addAccent.Add (objColor.addAccent [i]);
        }

        for (int i = 0; i < objColor.addGlow.Count; i++) {
            color.addGlow.Add (objColor.addGlow [i]);
        }

        for (int i = 0; i < objColor.trails.Count; i++) {
            color.trails.Add (objColor.trails [i]);
        }
    }
}
