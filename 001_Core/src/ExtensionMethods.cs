/*
 * Transform helpers: a name search over a whole hierarchy and an immediate destroy of all direct
 * children.
 */
using UnityEngine;

public static class ExtensionMethods
{
	public static Transform GetChildrenInHierarchy(this Transform trans, string childName)
	{
		// The array includes inactive objects and trans itself, so the first match, possibly the
		// root, is returned, and no match yields null.
		Transform[] transforms = trans.GetComponentsInChildren<Transform> (true);

		for(int i = 0; i < transforms.Length; i++)
		{
			if(transforms[i].name == childName)
			{
				return transforms[i];
			}
		}

		return null;
	}

	public static void DestroyAllChildrenInHierarchy(this Transform target)
	{
		// Children are collected first because DestroyImmediate removes each one at once, which
		// would shift GetChild indexes during the loop.
		GameObject[] allChildren = new GameObject[target.childCount];

		for (int i = 0; i < allChildren.Length; ++i)
		{
			allChildren[i] = target.GetChild (i).gameObject;
		}

		foreach (GameObject child in allChildren)
		{
			UnityEngine.Object.DestroyImmediate (child);
		}
	}
}
