/*
 * Marks a mountable object and names the firing port and particle that the shoulder mount adds to
 * the weapon.
 */
using UnityEngine;

public class WeaponShoulderObject : MonoBehaviour
{
    public Transform firingPort;
    public ParticleSystem firingParticle;
}
