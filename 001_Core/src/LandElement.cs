/*
 * Gives a placed element a random scale within its X and Y ranges, using the Y value for Z as
 * well.
 */
using UnityEngine;

public class LandElement : MonoBehaviour
{
    [SerializeField][Range(0, 4)] private float minScaleX;
    [SerializeField][Range(0, 4)] private float maxScaleX;
    [SerializeField][Range(0, 4)] private float minScaleY;
    [SerializeField][Range(0, 4)] private float maxScaleY;
	
    public void GenerateScale()
    {
        // Equal bounds skip Random, so a fixed scale takes no draw from the seeded sequence.
        float scaleX = minScaleX == maxScaleX ? minScaleX : Random.Range(minScaleX, maxScaleX);
        float scaleY = minScaleY == maxScaleY ? minScaleY : Random.Range(minScaleY, maxScaleY);

        transform.localScale = new Vector3(scaleX, scaleY, scaleY);
    }
}
