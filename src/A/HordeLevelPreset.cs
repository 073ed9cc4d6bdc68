/*
 * Asset describing one horde level: its place in the order, whether it is a boss level, a pool of
 * presets to draw from at random, presets listed separately for guaranteed spawns, and a spawn
 * count.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Archangel/Data/Horde Level")]
public class HordeLevelPreset : ScriptableObject
{
    [Header("Level Order")]
    public int levelIndex;
    public bool isBossLevel;

    [Header("Mooksr")]
    public HordeMechPreset[] spawnPool;

    [Header("Bosses")]
    public HordeMechPreset[] guaranteedSpawn;

    [Header("Extra Multiplayer Mook")]
    public HordeMechPreset extraMookPerPlayer;

    public int totalSpawns = 4;




    public HordeMechPreset GetNextRandomSpawn()
    {
        // Integer Range excludes its upper bound, so each index 0 to Length-1 is equally likely.
        // An empty pool makes the index 0 read fail.
        int index = UnityEngine.Random.Range(0, spawnPool.Length);

        return spawnPool[index];
    }
}
