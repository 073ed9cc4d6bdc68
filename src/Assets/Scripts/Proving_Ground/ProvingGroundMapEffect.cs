/*
 * Builds a randomised arena when the object wakes. It picks an accent colour for lighting,
 * materials and particles, fills a grid of tiles, raises a random share of them into walls with
 * colliders, and then statically batches the result. The tile list filled by GenerateFloor is the
 * state that BuildWalls walks. Batching comes last because statically batched objects are not
 * meant to move afterwards.
 */
using System.Collections.Generic;
using UnityEngine;


public class ProvingGroundMapEffect : MonoBehaviour
{
    [SerializeField] private Color[] possibleColors;
    [SerializeField] private Light directionalLight;
    [SerializeField] private ParticleSystem[] particles;
    [SerializeField] private Material floor;
    [SerializeField] private Material wall;
    [SerializeField] private Material skybox;
    [SerializeField] private float subSaturation = 0.75f;

    public BoxCollider floorCollider;
    public Transform PGTransform;
    public GameObject PGPrefab;
    public Vector2 mapSize;
    public float prefabSize;
    public float wallChance;
    public float wallLowChance;
    public float wallHighChance;
    public float wallHeight;
    public float pitChance;
    public float pitDepth;
    private List<Transform> PGPrefabs;

    private void Awake()
    {
        ApplyMapEffects();
    }

    private void ApplyMapEffects()
    {
        ChangeMapColor();
        GenerateFloor();
    }

    private void GenerateFloor()
    {
        PGPrefabs = new List<Transform>();

        // The loop bounds compare against floats, so a size of 3.5 yields 4 columns. With
        // mapSize.x 4 and prefabSize 2, x runs 4, 2, 0, -2: the first tile sits at half the map
        // width, and each later one steps one tile toward the negative side.
        for (int i = 0; i < mapSize.x; i++)
        {
            for (int j = 0; j < mapSize.y; j++)
            {
                Vector3 spawnVector = new Vector3(mapSize.x * prefabSize / 2 - i * prefabSize, 0, mapSize.y * prefabSize / 2 - j * prefabSize);
                GameObject spawnPrefab = Instantiate(PGPrefab, spawnVector, Quaternion.identity, PGTransform);
                PGPrefabs.Add(spawnPrefab.transform);
            }
        }

        BuildWalls();
    }

    private void BuildWalls()
    {
        // Random.value is drawn again for each check. So a wall is low with probability
        // wallLowChance, otherwise high with probability wallHighChance, otherwise regular. For
        // example, 0.5 and 0.5 give 50% low, 25% high and 25% regular among walls.
        for (int i = 0; i < PGPrefabs.Count; i++)
        {
            if(Random.value < wallChance)
            {
                BoxCollider bc = PGPrefabs[i].gameObject.AddComponent<BoxCollider>();
                if (Random.value < wallLowChance)
                {
                    bc.size = new Vector3(prefabSize, prefabSize, prefabSize);
                    PGPrefabs[i].position = new Vector3(PGPrefabs[i].position.x, wallHeight / 2, PGPrefabs[i].position.z);
                }
                else if (Random.value < wallHighChance)
                {
                    bc.size = new Vector3(prefabSize, prefabSize * 2, prefabSize);
                    bc.center = new Vector3(0, prefabSize / 2, 0);
                    PGPrefabs[i].position = new Vector3(PGPrefabs[i].position.x, wallHeight , PGPrefabs[i].position.z);
                    Vector3 offsetVector = new Vector3(PGPrefabs[i].position.x, PGPrefabs[i].position.y + prefabSize, PGPrefabs[i].position.z);
                    // This extra top tile is not added to PGPrefabs, so the loop never turns it
                    // into a wall. Because it sits under PGTransform, it is still batched.
                    GameObject floor = Instantiate(PGPrefab, offsetVector, Quaternion.identity, PGTransform);
                }
                else
                {
                    bc.size = new Vector3(prefabSize, prefabSize, prefabSize);
                    PGPrefabs[i].position = new Vector3(PGPrefabs[i].position.x, wallHeight, PGPrefabs[i].position.z);
                }
            }
        }
        BatchEverything();
    }


    private void ChangeMapColor()
    {
        //Get Random Color
        int randomNumber = Random.Range(0, possibleColors.Length);
        Color randomColor = possibleColors[randomNumber];

        //Convert To HSV
        float hue=0;
        float saturation=0;
        float value=0;

        Color.RGBToHSV(randomColor, out hue, out saturation, out value);

        saturation *= subSaturation;

        //Change Saturation
        Color adjustedColor = Color.HSVToRGB(hue, saturation, value);

        //Change To Accent Colors
        RenderSettings.fogColor = Color.white;
        RenderSettings.skybox.SetColor("_Tint", randomColor);
        RenderSettings.ambientLight = Color.white;
        directionalLight.color = Color.white;
        floor.SetColor("_MKGlowColor", randomColor);
        wall.SetColor("_MKGlowColor", randomColor);

        foreach (ParticleSystem ps in particles)
        {
            ps.startColor = randomColor;
        }

    }

    private void BatchEverything()
    {
        StaticBatchingUtility.Combine(PGTransform.gameObject);
    }

}
