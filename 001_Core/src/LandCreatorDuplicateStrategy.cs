using System.Collections.Generic;

using UnityEngine;

public class LandCreatorDuplicateStrategy : LandCreatorBaseStrategy
{
    public override void GenerateMap(List<GameObject> prefabs)
    {
        // Only half as many seeds as pieces are made, one for a single piece. Piece i and piece
        // i+landAmount share a seed, so the second half of the row repeats the first.
        int landAmount = Mathf.Max(1, prefabs.Count / 2);
        int[] seeds = new int[landAmount];
        for (int i = 0; i < prefabs.Count; i++)
        {
            int land    = i % landAmount;
            // This holds only in the first pass (i < landAmount), so each seed is drawn once and
            // reused afterwards.
            if (i <= land)
            {
                seeds[land] = Random.Range(0, int.MaxValue);
            }

            prefabs[i].name = "Land" + seeds[land];
            prefabs[i].GetComponent<LandRandomizer>().GenerateRandomLand(seeds[land]);
        }
    }
}
