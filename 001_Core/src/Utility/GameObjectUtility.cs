/*
 * Extension helpers that parent a GameObject under another with reset local layout, and that
 * immediately destroy a transform's children.
 */
using UnityEngine;

namespace Utility
{
    public static class GameObjectUtility
    {
        public static void SetParentAndAlign(this GameObject child, GameObject parent)
        {
            // Does nothing for a null parent; with worldPositionStays false, SetParent keeps the
            // local values, which are then reset.
            if (parent == null)
                return;

            child.transform.SetParent(parent.transform, false);

            RectTransform rectTransform = child.transform as RectTransform;
            if (rectTransform != null)
            {
                // Stretches a UI element to fill its parent, with anchors from 0,0 to 1,1 and zero
                // offset and size delta; a 200x100 parent gives a 200x100 child.
                rectTransform.anchoredPosition = Vector2.zero;
                rectTransform.anchorMin = Vector2.zero;
                rectTransform.anchorMax = Vector2.one;
                rectTransform.sizeDelta = Vector2.zero;

                // anchoredPosition covers only x and y, so z is zeroed separately.
                Vector3 localPosition = rectTransform.localPosition;
                localPosition.z = 0;

                rectTransform.localPosition = localPosition;
            }
            else
                child.transform.localPosition = Vector3.zero;

            child.transform.localRotation = Quaternion.identity;
            child.transform.localScale = Vector3.one;

            // The layer is copied to the child alone, not to the child's own children.
            child.layer = parent.layer;
        }

        public static void DestroyChildren( GameObject parent )
        {
            // Passes the default skipDisabledObjects false, so disabled children are destroyed
            // too.
            DestroyChildren(parent.transform);
        }

        public static void DestroyChildren(Transform parentTransform, bool skipDisabledObjects = false)
        {
            int count = parentTransform.childCount;

            // Walks from the last child down because DestroyImmediate removes a child at once and
            // shifts later indices; with 3 children, indices 2, 1 and 0 are each valid when used.
            for (int i = count-1; i >= 0 ; i--)
            {
                if (skipDisabledObjects && !parentTransform.GetChild(i).gameObject.activeSelf)
                    continue;

                GameObject.DestroyImmediate(parentTransform.GetChild(i).gameObject);
            }
        }
    }
}
