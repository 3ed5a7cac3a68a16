/*
 * Same parent-and-align routine as GameObjectUtility.SetParentAndAlign, but called as a plain
 * static method rather than as an extension.
 */
using UnityEngine;

namespace Utility
{
    public class UGameObjectUtility 
    {
        public static void SetParentAndAlign(GameObject child, GameObject parent)
        {
            if (parent == null)
                return;

            // Does nothing for a null parent; otherwise the child keeps its local values, which
            // the steps below reset.
            child.transform.SetParent(parent.transform, false);

            RectTransform rectTransform = child.transform as RectTransform;
            if (rectTransform != null)
            {
                // UI elements fill the parent with zero margins, while other transforms only have
                // their local position zeroed.
                rectTransform.anchoredPosition = Vector2.zero;
                rectTransform.anchorMin = Vector2.zero;
                rectTransform.anchorMax = Vector2.one;
                rectTransform.sizeDelta = Vector2.zero;

                Vector3 localPosition = rectTransform.localPosition;
                localPosition.z = 0;

                rectTransform.localPosition = localPosition;
            }
            else
                child.transform.localPosition = Vector3.zero;

            // Rotation and scale are reset for both kinds of transform, and the child takes the
            // parent's layer.
            child.transform.localRotation = Quaternion.identity;
            child.transform.localScale = Vector3.one;

            child.layer = parent.layer;
        }
    }
}
