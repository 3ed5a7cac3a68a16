using UnityEngine;

public class MathUtil : MonoBehaviour {

    /// <summary>
    /// Rescale the specified from_min, from_max, to_min, to_max and from.
    /// </summary>
    /// 
    /// <param name="from_min">From minimum.</param>
    /// <param name="from_max">From max.</param>
    /// <param name="to_min">To minimum.</param>
    /// <param name="to_max">To max.</param>
    /// <param name="from">From.</param>
	public static float Rescale(float from_min, float from_max, float to_min, float to_max, float from) {
		// Linear map; for example 0..10 to 0..100 with from 5 gives 50. Equal from_min and
		// from_max divide by zero.
		return to_min + (to_max-to_min) * ((from_min-from)/(from_min-from_max));
	}
    
    public static float RescaleFromInt(int from_min, int from_max, float to_min, float to_max, int from) {
        // Integer subtraction, then float division; for example 0..4 to 0..1 with from 3 gives
        // 0.75. Equal bounds divide by zero.
        return to_min + (to_max - to_min) /(from_max - from_min) * (from - from_min);
    }
}
