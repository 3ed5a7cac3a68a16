/*
 * Common base for the strategies that seed and generate the created land pieces.
 */
using System.Collections.Generic;

using UnityEngine;

public abstract class LandCreatorBaseStrategy
{
    public abstract void GenerateMap(List<GameObject> prefabs);
}
