/*
 * Instantiates prefab once in Awake under targetParent, or under this object when none is set,
 * then applies local scale and position; nothing happens without a prefab.
 */
using UnityEngine;

// USED IN SCENES TO INSTANTIATE PREFABS EXTRA PREFABS
public class PrefabCreator : MonoBehaviour {
	[SerializeField] private GameObject prefab;
	[SerializeField] private Transform targetParent;
	[SerializeField] private Vector3 startingPosition = Vector3.zero;
	[SerializeField] private Vector3 startingScale = Vector3.one;

	private void Awake()
	{
		if (prefab != null) {
			if (targetParent == null)
				targetParent = transform;
            GameObject go = GameObject.Instantiate (prefab, targetParent);
			go.transform.localScale = startingScale;
			go.transform.localPosition = startingPosition;
		}
	}
}
