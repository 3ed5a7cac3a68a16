/*
 * Gives each piece its own random seed, names it "Land" plus the seed, and has its LandRandomizer
 * generate from that seed.
 */
using System.Collections.Generic;

using UnityEngine;

public class LandCreatorSingleStrategy : LandCreatorBaseStrategy
{
    public override void GenerateMap(List<GameObject> prefabs)
    {
        foreach (GameObject go in prefabs)
        {
            int seed = Random.Range(0, int.MaxValue);
            go.name = "Land" + seed;
            go.GetComponent<LandRandomizer>().GenerateRandomLand(seed);
        }
    }
}
