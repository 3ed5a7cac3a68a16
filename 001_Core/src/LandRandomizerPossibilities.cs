/*
 * Marks an anchor point on a land piece and holds, as inspector flags, which element kinds may be
 * placed there. GetPossibleElement draws one set flag at random, and a red wire sphere shows the
 * anchor in the Scene view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LandRandomizerPossibilities : MonoBehaviour
{
    [Flags]
    public enum PossibleElement
    {
        Bush1    = 1 << 0,
        Bush2    = 1 << 1,
        Tree1    = 1 << 2,
        Tree2    = 1 << 3,
        Tree3    = 1 << 4,
        Flower1  = 1 << 5,
        Flower2  = 1 << 6,
        Grass1   = 1 << 7,
		Bush3    = 1 << 8,
		Bush4    = 1 << 9,
    }

    [SerializeField, EnumFlags] private PossibleElement possibleElements;

    public PossibleElement? GetPossibleElement()
    {
        List<PossibleElement> listChoices = new List<PossibleElement>();

        foreach (PossibleElement value in Enum.GetValues(typeof(PossibleElement)))
        {
            // Keeps each single-bit value whose bit is set. Example: flags 9, Bush1 plus Tree2,
            // give two choices with equal chance.
            if (value != 0 && (this.possibleElements & value) == value)
            {
                listChoices.Add(value);
            }
        }

        // With no flag set there is nothing to place, and LandRandomizer then moves on to another
        // anchor.
        if (listChoices.Count == 0)
        {
            return null;
        }

        // Draws from the same UnityEngine.Random sequence that LandRandomizer seeded.
        return listChoices[UnityEngine.Random.Range(0, listChoices.Count)];
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(this.transform.position, 0.5f);
    }
}
