/*
 * Drives a body's thruster particle systems and spawns afterimage copies of its meshes.
 * ApplyBoosters collects child particle systems whose names contain boosterName, and ListRenderers
 * collects the meshes that afterimages copy. Boosting, flaring and dimming all set start size from
 * baseBoosterSize, enlarged by customMultiplier when useCustomMultiplier is set or by
 * boostMultiplier otherwise. Start speed then follows as size times 2.5 and lifetime as size times
 * 0.25. Flares are coroutines that enlarge a set for 0.25 s before restoring base size, and
 * DimBoosters shrinks the boosters before ending in a full flare.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoosterParticle : MonoBehaviour {

    [Header("Particles")]

    public string boosterName;

    /// <summary>
    /// Filled by ApplyBoosters and emptied by DestroyBoosters; every resize here except the back
    /// and shoulder flares acts on this list.
    /// </summary>
    public List<ParticleSystem> boosterParticles;
    /// <summary>
    /// Only element 0 of the slow and quick lists is ever played, and only when the list is
    /// non-empty.
    /// </summary>
    public List<ParticleSystem> slowBoostParticles;
    public List<ParticleSystem> quickBoostParticles;
    public ParticleSystem quickboostParticle_minimum;
    public List<ParticleSystem> backParticles;
    public List<ParticleSystem> shoulderParticles;

    [Header("Hit Particles")]

    public ParticleSystem fxHit;
    public ParticleSystem fxHitHeavy;
    public ParticleSystem fxHitBreak;
    public ParticleSystem fxBlock;
    public ParticleSystem fxBlockBreak;
    public ParticleSystem fxBlockPerfect;
    public ParticleSystem fxParry;

    [Header("Particle Settings")]

    public float boostMultiplier;

    public float baseBoosterSize = 10.0f;
    public float boosterFlareSize = 1.0f;
    bool canUpdateDirection = true;

    [Header("Afterimages")]

    public GameObject afterimageObject;
    public Color afterimageColor;
    public bool afterimageIsDark;
    /// <summary>
    /// Filled by ListRenderers; each entry in renderers needs a MeshFilter, because its afterimage
    /// copies that mesh.
    /// </summary>
    public List<Renderer> renderers;
    public List<SkinnedMeshRenderer> skinnedRenderers;

    /// <summary>
    /// Set by ActivateBoost, cleared by DeactivateBoost and ForceBoostersoff, and read only by
    /// GetBoosterBaseSize.
    /// </summary>
    [HideInInspector]
    public bool boosting;
    [HideInInspector]
    public bool useCustomMultiplier;
    [HideInInspector]
    public float customMultiplier;

    PlayerBoost playerBoost;

    /// <summary>
    /// Clears only the flag; unlike DeactivateBoost, it leaves particle sizes enlarged.
    /// </summary>
    public void ForceBoostersoff()
    {
        boosting = false;
    }

    /// <summary>
    /// Destroys each collected booster's GameObject, then empties the list so that later calls
    /// cannot reach destroyed objects.
    /// </summary>
    public void DestroyBoosters()
    {
        for(int i = 0; i < boosterParticles.Count; i++)
        {
            Destroy(boosterParticles[i].gameObject);
        }

        boosterParticles.Clear();
    }

    /// <summary>
    /// Each call appends, so applying the same body twice lists its systems twice; string Contains
    /// matches case-sensitively.
    /// </summary>
    public void ApplyBoosters(GameObject bodyObject, WeaponLogic bodyObjectLogic)
    {
        // Gets particles from the body object to add to the "boosterParticles" list.
        ParticleSystem[] allChildParticleSystems = bodyObject.GetComponentsInChildren<ParticleSystem>();
        foreach(ParticleSystem childParticleSystem in allChildParticleSystems)
        {
            // If Particle has name that this script desires, perform following actions:
            if(childParticleSystem.gameObject.name.Contains(boosterName))
            {
                boosterParticles.Add(childParticleSystem);
                childParticleSystem.Play();
            }

            // Actions if body object is a "WeaponBooster"
            if(bodyObjectLogic.gameObject.GetComponent<WeaponBooster>() != null)
            {
                // Back Location
                if(bodyObjectLogic.gameObject.GetComponent<WeaponBooster>().boosterLocation == WeaponBooster.BoosterLocation.Back)
                {
                    backParticles.Add(childParticleSystem);
                }

                // Shoulder Location
                if(bodyObjectLogic.gameObject.GetComponent<WeaponBooster>().boosterLocation == WeaponBooster.BoosterLocation.Shoulder)
                {
                    shoulderParticles.Add(childParticleSystem);
                }
            }
        }
    }

    /// <summary>
    /// Active MeshRenderers and SkinnedMeshRenderers are gathered separately, so skinned meshes get
    /// baked in their current pose. Entries are appended without clearing, so a second call
    /// duplicates them and doubles every afterimage.
    /// </summary>
    public void ListRenderers()
    {
        Renderer[] allRenderers = GetComponentsInChildren<MeshRenderer>();
        Renderer[] allSkinnedRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();

        foreach(MeshRenderer childRenderer in allRenderers)
        {
            renderers.Add(childRenderer);
        }

        foreach(SkinnedMeshRenderer childSkinnedRenderer in allSkinnedRenderers)
        {
            skinnedRenderers.Add(childSkinnedRenderer);
        }
    }

    /// <summary>
    /// With baseBoosterSize 10 and boostMultiplier 2, start size becomes 20, speed 20 × 2.5 = 50
    /// and lifetime 20 × 0.25 = 5. Speed and lifetime read the size back through startSize right
    /// after it is set.
    /// </summary>
    public void ActivateBoost()
    {
        boosting = true;

        for (int i = 0; i < boosterParticles.Count; i++)
        {
            var module = boosterParticles[i].main;
            module.startSize =          (useCustomMultiplier ? baseBoosterSize * customMultiplier: baseBoosterSize * boostMultiplier);
            module.startSpeed =         boosterParticles[i].startSize * 2.5f;
            module.startLifetime =      boosterParticles[i].startSize * 0.25f;

            // Clear drops particles of the old size, Simulate advances one full cycle so the plume
            // shows at the new size at once, and Play resumes emission, since Simulate leaves the
            // system paused.
            boosterParticles[i].Clear();
            boosterParticles[i].Simulate(module.duration);
            boosterParticles[i].Play();
        }

        if (slowBoostParticles.Count > 0)
        {
            slowBoostParticles[0].Play();
        }
    }

    /// <summary>
    /// Restores base size without clearing, so particles already emitted keep their enlarged size
    /// until they expire; at base 10, speed becomes 25 and lifetime 2.5.
    /// </summary>
    public void DeactivateBoost()
    {
        boosting = false;

        for (int i = 0; i < boosterParticles.Count; i++)
        {
            var module = boosterParticles[i].main;
            module.startSize = baseBoosterSize;
            module.startSpeed = boosterParticles[i].startSize * 2.5f;
            module.startLifetime = boosterParticles[i].startSize * 0.25f;
        }
    }

    /// <summary>
    /// Uses the same size rule as ActivateBoost: the enlarged size while boosting, baseBoosterSize
    /// otherwise.
    /// </summary>
    float GetBoosterBaseSize()
    {
        if(boosting)
            return (useCustomMultiplier ? baseBoosterSize * customMultiplier : baseBoosterSize * boostMultiplier);
        else
            return baseBoosterSize;
    }

    /// <summary>
    /// Flares the boosters for 0.25 s and spawns five afterimage sets over the same 0.25 s, one
    /// every 0.05 s; DimParticleSet also ends here.
    /// </summary>
    public void FlareBoosters()
    {
        canUpdateDirection = false;

        StartCoroutine(FlareParticleSet(boosterParticles, 0.25f));
        StartCoroutine(DeployAfterimages(0.25f, 5));

        if(slowBoostParticles.Count > 0)
        {
            slowBoostParticles[0].Play();
        }
    }

    /// <summary>
    /// Flares without afterimages and plays the first quick or slow particle, depending on
    /// quickboost.
    /// </summary>
    public void FlareBoosters(bool quickboost)
    {
        canUpdateDirection = false;

        StartCoroutine(FlareParticleSet(boosterParticles, 0.25f));

        if(quickboost)
        {
            // Play quick boost particles
            if(quickBoostParticles.Count > 0)
                quickBoostParticles[0].Play();
        }
        else
        {
            // Play slow boost particles
            if (slowBoostParticles.Count > 0)
                slowBoostParticles[0].Play();
        }
    }

    public void FlareBackParticles()
    {
        StartCoroutine(FlareParticleSet(backParticles, 0.25f));
    }

    public void FlareShoulderParticles()
    {
        StartCoroutine(FlareParticleSet(shoulderParticles, 0.25f));
    }

    /// <summary>
    /// Runs 4 s in total: a 0.5 s wait, the boosters shrunk to a tenth of base size for 3.5 s, then
    /// a full flare with afterimages.
    /// </summary>
    public void DimBoosters()
    {
        StartCoroutine(DimParticleSet(boosterParticles, 4));
    }

    /// <summary>
    /// The loop runs while i &lt; images, so a fractional count rounds up: 2.5 images over 0.25 s
    /// gives three sets 0.1 s apart. Zero images spawns nothing.
    /// </summary>
    public void Afterimages(float duration, float images)
    {
        StartCoroutine(DeployAfterimages(duration, images));
    }

    /// <summary>
    /// Enlarges the set with the same clear-and-simulate restart as ActivateBoost, waits duration,
    /// then restores base size without clearing, so enlarged particles die out naturally.
    /// </summary>
    IEnumerator FlareParticleSet(List<ParticleSystem> particleSet, float duration)
    {
        for (int i = 0; i < particleSet.Count; i++)
        {
            var module = particleSet[i].main;
            module.startSize =      (useCustomMultiplier ? baseBoosterSize * customMultiplier : baseBoosterSize * boostMultiplier);
            module.startSpeed =     particleSet[i].startSize * 2.5f;
            module.startLifetime =  particleSet[i].startSize * 0.25f;

            particleSet[i].Clear();
            particleSet[i].Simulate(module.duration);
            particleSet[i].Play();
        }

        yield return new WaitForSeconds(duration);

        for (int i = 0; i < particleSet.Count; i++)
        {
            var module = particleSet[i].main;
            module.startSize = baseBoosterSize;
            module.startSpeed = particleSet[i].startSize * 2.5f;
            module.startLifetime = particleSet[i].startSize * 0.25f;
        }
    }

    /// <summary>
    /// Nothing changes for the first 0.5 s and the later wait is duration - 0.5, so the whole call
    /// lasts duration; with base 10 the dimmed size is 1, speed 2.5 and lifetime 0.25.
    /// </summary>
    IEnumerator DimParticleSet(List<ParticleSystem> particleSet, float duration)
    {
        // Set adjusted particle settings
        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < particleSet.Count; i++)
        {
            var module = particleSet[i].main;
            module.startSize = baseBoosterSize * 0.1f;
            module.startSpeed = particleSet[i].startSize * 2.5f;
            module.startLifetime = particleSet[i].startSize * 0.25f;

            particleSet[i].Clear();
            particleSet[i].Simulate(module.duration);
            particleSet[i].Play();
        }

        // Return to set speed
        yield return new WaitForSeconds(duration - 0.5f);

        FlareBoosters();
    }

    /// <summary>
    /// Spawns a full set every frame until the summed frame times reach time, so the count depends
    /// on frame rate: at 60 frames per second, 0.25 s gives about 15 sets.
    /// </summary>
    IEnumerator DeployAfterimages(float time)
    {
        float elapsedTime = 0;

        while (elapsedTime < time)
        {
            for(int i = 0; i < skinnedRenderers.Count; i++)
            {
                // BakeMesh copies the skinned mesh in its current animated pose into a new Mesh,
                // so the ghost keeps this frame's pose.
                Mesh ghost = new Mesh();
                skinnedRenderers[i].BakeMesh(ghost);

                GameObject ghostObject = Instantiate(afterimageObject);

                ghostObject.transform.position = skinnedRenderers[i].transform.position;                
                ghostObject.transform.rotation = skinnedRenderers[i].transform.rotation;
                ghostObject.GetComponent<MeshFilter>().mesh = ghost;

                // Reading material gives this ghost its own material copy, so the shader swap
                // affects only this ghost; Shader.Find returns null if that shader is not in the
                // build.
                if (afterimageIsDark)
                    ghostObject.GetComponent<MeshRenderer>().material.shader = Shader.Find("Particles/Alpha Blended");

                ghostObject.GetComponent<Afterimage>().colorStart = afterimageColor;
                // The end color is the same color at alpha 0, and Initialize runs only after both
                // colors are set.
                Color col = afterimageColor;
                col.a = 0;
                ghostObject.GetComponent<Afterimage>().colorEnd = col;
                ghostObject.GetComponent<Afterimage>().Initialize();
            }

            for(int j = 0; j < renderers.Count; j++)
            {
                GameObject ghostObject = Instantiate(afterimageObject);

                ghostObject.transform.position = renderers[j].transform.position;
                ghostObject.transform.rotation = renderers[j].transform.rotation;
                // Static meshes are not baked: the ghost takes the source filter's mesh, which
                // Unity instances on first access, so ghosts of one renderer share that instance.
                ghostObject.GetComponent<MeshFilter>().mesh = renderers[j].gameObject.GetComponent<MeshFilter>().mesh;

                if (afterimageIsDark)
                    ghostObject.GetComponent<MeshRenderer>().material.shader = Shader.Find("Particles/Alpha Blended");

                ghostObject.GetComponent<Afterimage>().colorStart = afterimageColor;
                Color col = afterimageColor;
                col.a = 0;
                ghostObject.GetComponent<Afterimage>().colorEnd = col;
                ghostObject.GetComponent<Afterimage>().Initialize();
            }

            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Sets are spaced rate = duration / images seconds apart: with duration 0.25 and 5 images they
    /// appear at 0, 0.05, 0.1, 0.15 and 0.2 s, and one last wait follows.
    /// </summary>
    IEnumerator DeployAfterimages(float duration, float images)
    {
        float rate = duration / images;

        for(int i = 0; i < images; i++)
        {
            for (int j = 0; j < skinnedRenderers.Count; j++)
            {
                Mesh ghost = new Mesh();
                skinnedRenderers[j].BakeMesh(ghost);

                GameObject ghostObject = Instantiate(afterimageObject);

                ghostObject.transform.position = skinnedRenderers[j].transform.position;
                ghostObject.transform.rotation = skinnedRenderers[j].transform.rotation;
                ghostObject.GetComponent<MeshFilter>().mesh = ghost;

                if (afterimageIsDark)
                    ghostObject.GetComponent<MeshRenderer>().material.shader = Shader.Find("Particles/Alpha Blended");

                ghostObject.GetComponent<Afterimage>().colorStart = afterimageColor;
                Color col = afterimageColor;
                col.a = 0;
                ghostObject.GetComponent<Afterimage>().colorEnd = col;
                ghostObject.GetComponent<Afterimage>().Initialize();
            }

            for (int j = 0; j < renderers.Count; j++)
            {
                GameObject ghostObject = Instantiate(afterimageObject);

                ghostObject.transform.position = renderers[j].transform.position;
                ghostObject.transform.rotation = renderers[j].transform.rotation;
                ghostObject.GetComponent<MeshFilter>().mesh = renderers[j].gameObject.GetComponent<MeshFilter>().mesh;

                if (afterimageIsDark)
                    ghostObject.GetComponent<MeshRenderer>().material.shader = Shader.Find("Particles/Alpha Blended");

                ghostObject.GetComponent<Afterimage>().colorStart = afterimageColor;
                Color col = afterimageColor;
                col.a = 0;
                ghostObject.GetComponent<Afterimage>().colorEnd = col;
                ghostObject.GetComponent<Afterimage>().Initialize();
            }

            yield return new WaitForSeconds(rate);
        }
    }
}
