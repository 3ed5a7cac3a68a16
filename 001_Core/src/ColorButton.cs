/*
 * Tints one palette swatch and reports its index, not the colour, to the callback given to Setup
 * when clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ColorButton : MonoBehaviour 
{
	 [SerializeField] private Image background;

	 private int colorIndex;
     private Action<int> onClickColorCallback;

     /// <summary>
     /// The index is opaque here and is only echoed back, for example a swatch set up with 3
     /// reports 3.
     /// </summary>
     public void Setup(int index, Color color, Action<int> onClickColor)
     {
         colorIndex = index;
         background.color = color;
         onClickColorCallback = onClickColor;
     }

	 public void OnClickColor()
     {
         if (onClickColorCallback != null)
         {
             onClickColorCallback(colorIndex);
         }
     }
}
