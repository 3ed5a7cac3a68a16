/*
 * Lays out container items side by side in a row anchored at its right edge, and animates them
 * between collapsed, expanded and fullscreen states. Init fixes the collapsed positions and the
 * total collapsed width. ExpandAndCloseOthers gives all spare width to one item.
 * MakeElementFullscreen and the two move methods slide the other items vertically by a screen
 * height while one item fills the container. ReturnElementFromFullscreen restores that item's
 * expanded width and row position. Each animation runs through the item's CurveTween for position
 * and SizeTween for size, stopping any running tween first.
 */
using System;
using System.Collections.Generic;
using LEGO.Core.Utilities;
using UnityEngine;

namespace LEGO.Core.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class HorizontalContainer : BaseContainer
	{
		/// <summary>
		/// Places every item collapsed and records the sum of collapsed widths and the spacing
		/// between them, which the expand and return code uses to work out how much width is left
		/// over.
		/// </summary>
		public override void Init(List<ContainerItem> items, Canvas canvas)
		{
			base.Init(items, canvas);

			_rectTransform = GetComponent<RectTransform>();
			// With the pivot at the right middle, x = 0 is the right edge and the items are placed
			// at zero or negative x.
			_rectTransform.pivot = new Vector2(1.0f, 0.5f);

			_collapsedTotalSize = 0.0f;

			for (int i = 0; i < _items.Count; i++)
			{
				ContainerItem item = _items[i];
				
				item.rectTransform.pivot = new Vector2(1.0f, 0.5f);
				
				_collapsedTotalSize += item.collapsedSize;
			}

			// Spacing sits only between items, so n items add n-1 gaps: three widths of 100 with
			// spacing 10 give 320.
			_collapsedTotalSize += spacing * (_items.Count - 1);

			float x = 0.0f;
			// Walks from the last item to the first, so the last item sits at x = 0 and each
			// earlier one sits further left by width plus spacing. Widths of 100 with spacing 10
			// give positions 0, -110, -220.
			for (int i = _items.Count - 1; i >= 0; i--)
			{
				ContainerItem item = _items[i];
				
				item.transform.localPosition = new Vector2(x, 0.0f);
				// Each item is as tall as the container and as wide as its collapsed size.
				item.rectTransform.sizeDelta = new Vector2(item.collapsedSize, _rectTransform.rect.size.y);

				x -= spacing + item.collapsedSize;
			}
		}

		public override void ExpandAndCloseOthers(ContainerItem item, bool instant, Action expandFinished)
		{
			base.ExpandAndCloseOthers(item, instant, expandFinished);
			
			// If item is not in the list, the index stays 0 and the first item is the one
			// expanded.
			int itemIndex = 0;
			for (int i = 0; i < _items.Count; i++)
			{
				if (item == _items[i])
				{
					itemIndex = i;

					break;
				}
			}

			Vector3 targetPos = Vector3.zero;
			Vector2 targetSize = Vector2.zero;
			
			// Same right-to-left walk as Init: each item moves to the running position, then the
			// position advances left by that item's target width plus spacing.
			for (int i = _items.Count - 1; i >= 0 ; i--)
			{
				ContainerItem citem = _items[i];

				// Keeps each item's own depth, so only x and y animate.
				targetPos.z = citem.transform.localPosition.z;

				Dictionary<CurveTween.MoveKey, object> parameters = new Dictionary<CurveTween.MoveKey, object>
				{
					{ CurveTween.MoveKey.INITIAL_POS, citem.transform.localPosition },
					{ CurveTween.MoveKey.FINAL_POS, targetPos },
					{ CurveTween.MoveKey.IS_LOCAL_POS, true},
					{ CurveTween.MoveKey.DURATION, instant ? 0.0f : MOVE_DURATION },
				};

				citem.curveTween.StopAllMovement();
				citem.curveTween.Move(parameters);

				if (i != itemIndex)
				{
					targetSize = new Vector2(citem.collapsedSize, _rectTransform.rect.size.y);
					targetPos.x -= citem.collapsedSize + spacing;
				}
				else
				{
					// The expanded item takes the container width minus the other items' collapsed
					// widths and gaps. A container of 500 with a collapsed total of 320 and this
					// item at 100 gives 100 + 500 - 320 = 280.
					targetSize = new Vector2(citem.collapsedSize + _rectTransform.rect.size.x - _collapsedTotalSize, _rectTransform.rect.size.y);
					targetPos.x -= citem.collapsedSize + _rectTransform.rect.size.x - _collapsedTotalSize + spacing;
				}

				// Only the expanded item's size tween is handed expandFinished; the others get
				// null.
				Dictionary<SizeTween.MoveKey, object> sizeParameters = new Dictionary<SizeTween.MoveKey, object>
				{
					{ SizeTween.MoveKey.FINAL_SIZE, targetSize },
					{ SizeTween.MoveKey.DURATION, instant ? 0.0f : EXPAND_DURATION },
					{ SizeTween.MoveKey.END_ACTION, i == itemIndex ? expandFinished : null },
				};
				citem.sizeTween.StopExpanding();
				citem.sizeTween.Move(sizeParameters);
			}

		}

		public override void MoveElementsOfScreenExceptSelected(ContainerItem citem, bool instant)
		{
			base.MoveElementsOfScreenExceptSelected(citem, instant);

			for (int i = 0; i < _items.Count; i++)
			{
				if (_items[i] != citem)
				{
					CurveTween curveTween = _items[i].curveTween;
					// Keeps x and raises y by Screen.height divided by the canvas scale, which is
					// a full screen height in canvas units.
					Dictionary<CurveTween.MoveKey, object> parameters = new Dictionary<CurveTween.MoveKey, object>
					{
						{ CurveTween.MoveKey.INITIAL_POS, _items[i].transform.localPosition },
						{ CurveTween.MoveKey.FINAL_POS, new Vector3(curveTween.transform.localPosition.x, curveTween.transform.localPosition.y + Screen.height / _canvas.transform.localScale.y, curveTween.transform.localPosition.z) },
						{ CurveTween.MoveKey.IS_LOCAL_POS, true},
						{ CurveTween.MoveKey.DURATION, instant ? 0.0f : MOVE_DURATION },
					};

					_items[i].curveTween.StopAllMovement();
					_items[i].curveTween.Move(parameters);
				}
			}
		}

		public override void MakeElementFullscreen(ContainerItem citem, bool instant, Action fullscreenFinished)
		{
			base.MakeElementFullscreen(citem, instant, fullscreenFinished);

			// The selected item grows to the container's full size and slides to x = 0, so with
			// its right pivot it covers the container.
			Dictionary<SizeTween.MoveKey, object> sizeParameters = new Dictionary<SizeTween.MoveKey, object>
			{
				{ SizeTween.MoveKey.FINAL_SIZE, _rectTransform.rect.size },
				{ SizeTween.MoveKey.DURATION, instant ? 0.0f : EXPAND_DURATION },
				{ SizeTween.MoveKey.END_ACTION, fullscreenFinished },
			};
			citem.sizeTween.StopExpanding();
			citem.sizeTween.Move(sizeParameters);

			CurveTween curveTween = citem.curveTween;
			Dictionary<CurveTween.MoveKey, object> parameters = new Dictionary<CurveTween.MoveKey, object>
			{
				{ CurveTween.MoveKey.INITIAL_POS, curveTween.transform.localPosition },
				{ CurveTween.MoveKey.FINAL_POS, new Vector3(0.0f, curveTween.transform.localPosition.y, curveTween.transform.localPosition.z) },
				{ CurveTween.MoveKey.IS_LOCAL_POS, true},
				{ CurveTween.MoveKey.DURATION, instant ? 0.0f : MOVE_DURATION },
			};

			curveTween.StopAllMovement();
			curveTween.Move(parameters);
		}
		
		public override void MoveElementsOnScreenExceptSelected(ContainerItem citem, bool instant)
		{
			base.MoveElementsOnScreenExceptSelected(citem, instant);

			for (int i = 0; i < _items.Count; i++)
			{
				if (_items[i] != citem)
				{
					CurveTween curveTween = _items[i].curveTween;
					// Mirrors MoveElementsOfScreenExceptSelected by moving down by an offset
					// recomputed from the current Screen.height and canvas scale.
					Dictionary<CurveTween.MoveKey, object> parameters = new Dictionary<CurveTween.MoveKey, object>
					{
						{ CurveTween.MoveKey.INITIAL_POS, _items[i].transform.localPosition },
						{ CurveTween.MoveKey.FINAL_POS, new Vector3(curveTween.transform.localPosition.x, curveTween.transform.localPosition.y - Screen.height / _canvas.transform.localScale.y, curveTween.transform.localPosition.z) },
						{ CurveTween.MoveKey.IS_LOCAL_POS, true},
						{ CurveTween.MoveKey.DURATION, instant ? 0.0f : MOVE_DURATION },
					};

					_items[i].curveTween.StopAllMovement();
					_items[i].curveTween.Move(parameters);
				}
			}
		}

		public override void ReturnElementFromFullscreen(ContainerItem citem, bool instant, Action returnedFromFullscreen)
		{
			base.ReturnElementFromFullscreen(citem, instant, returnedFromFullscreen);
			
			// Same expanded-width formula as ExpandAndCloseOthers, so the item shrinks back to the
			// width it takes when expanded.
			Vector2 targetSize = new Vector2(citem.collapsedSize + _rectTransform.rect.size.x - _collapsedTotalSize, _rectTransform.rect.size.y);
			Dictionary<SizeTween.MoveKey, object> sizeParameters = new Dictionary<SizeTween.MoveKey, object>
			{
				{ SizeTween.MoveKey.FINAL_SIZE, targetSize },
				{ SizeTween.MoveKey.DURATION, instant ? 0.0f : EXPAND_DURATION },
				{ SizeTween.MoveKey.END_ACTION, returnedFromFullscreen },
			};
			citem.sizeTween.StopExpanding();
			citem.sizeTween.Move(sizeParameters);

			CurveTween curveTween = citem.curveTween;
			Dictionary<CurveTween.MoveKey, object> parameters = new Dictionary<CurveTween.MoveKey, object>
			{
				{ CurveTween.MoveKey.INITIAL_POS, curveTween.transform.localPosition },
				{ CurveTween.MoveKey.FINAL_POS, GetItemPosition(citem) },
				{ CurveTween.MoveKey.IS_LOCAL_POS, true},
				{ CurveTween.MoveKey.DURATION, instant ? 0.0f : MOVE_DURATION },
			};
			
			curveTween.StopAllMovement();
			curveTween.Move(parameters);
		}

		/// <summary>
		/// Sums collapsed width plus spacing for every item to the right of citem. In the expanded
		/// layout those items are collapsed, so this matches ExpandAndCloseOthers. The third of
		/// three 100-wide items with spacing 10 is at 0 and the first at -220. If citem is not
		/// found, the sum covers all items.
		/// </summary>
		private Vector3 GetItemPosition(ContainerItem citem)
		{
			Vector3 targetPos = new Vector3(0.0f, 0.0f, citem.transform.localPosition.z);
			
			for (int i = _items.Count - 1; i >= 0 ; i--)
			{
				if (_items[i] != citem)
				{
					targetPos.x -= _items[i].collapsedSize + spacing;
				}
				else
				{
					return targetPos;
				}
			}

			return targetPos;
		}
	}
}
