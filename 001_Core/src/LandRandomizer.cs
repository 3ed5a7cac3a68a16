/*
 * Fills a land piece from a seed. It clears every LandRandomizerPossibilities anchor under it,
 * picks a random subset of anchors, places at each one an element that anchor allows, then lays a
 * row of rail segments. UnityEngine.Random is reseeded first, and every later choice, including
 * those in GetPossibleElement and GenerateScale, draws from it in a fixed order. The same seed on
 * the same prefab therefore gives the same layout, and any other code drawing from Random
 * afterwards continues this seeded sequence.
 */
using System.Collections.Generic;

using UnityEngine;

public class LandRandomizer : MonoBehaviour
{
	/// <summary>
	/// Length of one rail segment along Z; each segment is placed this far after the previous one.
	/// </summary>
	private const float RailLength = 25.0f;

    [SerializeField] private GameObject railPrefab;
    [SerializeField] private Vector3    railStartingPosition;
    [SerializeField] private int        minElements;
    [SerializeField] private int        maxElements;
    [SerializeField] private GameObject[] elementsPrefab;
    [SerializeField] private int        railAmountPerLand = 8;
    /// <summary>
    /// Maps each enum value to its slot in elementsPrefab, so the inspector array must hold the
    /// prefabs in this order. A value missing here is handled like an anchor that allows nothing.
    /// </summary>
    private readonly Dictionary<LandRandomizerPossibilities.PossibleElement, int> elementsIndex = new Dictionary<LandRandomizerPossibilities.PossibleElement, int>
    {
        {LandRandomizerPossibilities.PossibleElement.Bush1,   0},
        {LandRandomizerPossibilities.PossibleElement.Bush2,   1},
        {LandRandomizerPossibilities.PossibleElement.Tree1,   2},
        {LandRandomizerPossibilities.PossibleElement.Tree2,   3},
        {LandRandomizerPossibilities.PossibleElement.Tree3,   4},
        {LandRandomizerPossibilities.PossibleElement.Flower1, 5},
        {LandRandomizerPossibilities.PossibleElement.Flower2, 6},
        {LandRandomizerPossibilities.PossibleElement.Grass1,  7},
		{LandRandomizerPossibilities.PossibleElement.Bush3,   8},
		{LandRandomizerPossibilities.PossibleElement.Bush4,   9},
    };

    public void GenerateRandomLand(int seed)
    {
        Random.InitState(seed);

        LandRandomizerPossibilities[] landPossibilities = this.GetComponentsInChildren<LandRandomizerPossibilities>();
        foreach (LandRandomizerPossibilities l in landPossibilities)
        {
            l.transform.DestroyAllChildrenInHierarchy();
        }

        // The int form of Random.Range excludes its upper bound, so the count runs from
        // minElements to maxElements - 1, capped by the number of anchors. Example: min 3, max 6
        // and 4 anchors give 3 or 4.
        int elementsNumber = Mathf.Min(Random.Range(this.minElements, this.maxElements), landPossibilities.Length);

        // Every anchor is a candidate, used at most once.
        List<int> landPossibilityIndex = new List<int>(elementsNumber);
        for (int i = 0; i < landPossibilities.Length; i++)
        {
            landPossibilityIndex.Add(i);
        }

        for (int i = 0; i < elementsNumber; ++i)
        {
            // Stops early once every anchor has been drawn, which the retry below can cause when
            // some anchors allow nothing.
            if (landPossibilityIndex.Count == 0)
            {
                break;
            }

            int randomIndex = Random.Range(0, landPossibilityIndex.Count);
            LandRandomizerPossibilities landPossibility = landPossibilities[landPossibilityIndex[randomIndex]];
            landPossibilityIndex.RemoveAt(randomIndex);

            LandRandomizerPossibilities.PossibleElement? element = landPossibility.GetComponent<LandRandomizerPossibilities>().GetPossibleElement();
            if (element == null || !elementsIndex.ContainsKey(element.Value))
            {
                // Retries without counting this pass; the anchor is already removed, so it is not
                // drawn again.
                --i;
                continue;
            }

            GameObject go = Instantiate(elementsPrefab[elementsIndex[element.Value]], landPossibility.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

			LandElement landElement = go.GetComponent<LandElement>();
			if (landElement != null)
			{
				landElement.GenerateScale();
			}
        }

        // Example: with 8 rails the segments start at railStartingPosition.z and step by 25,
        // covering 200 units. Each call starts from railStartingPosition again and replaces the
        // rails an earlier call added.
        Vector3 railPosition = this.railStartingPosition;
        for (int i = 0; i < this.railAmountPerLand; i++)
        {
            // Destroy takes effect only at the end of the frame, so the old rail and the new one
            // with the same name exist together until then.
            Transform previousRail = this.transform.Find(this.railPrefab.name + i);
            if (previousRail != null)
            {
                Destroy(previousRail.gameObject);
            }

            GameObject go = Instantiate(this.railPrefab, this.transform);
            go.name = this.railPrefab.name + i;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = railPosition;
            railPosition.z += LandRandomizer.RailLength;
        }
    }
}
