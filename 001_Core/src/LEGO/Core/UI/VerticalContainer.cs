using LEGO.Core.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LEGO.Core.UI
{
    /// <summary>
    /// Stacks ContainerItems in a column inside its own RectTransform and animates them between the
    /// collapsed, expanded, off-screen and fullscreen layouts.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class VerticalContainer : BaseContainer
    {
        //                  COLLAPSED I   SELECTED   I   REMAINDER
        // *5    -   -   -   -   -   -   -   -   -   -   -   -   -
        // *4    -
        // *3    -                       -
        // *2    -   -   -   -   -   -   -   -   -   -   -   -   -
        // *1    -
        // *0    -                       -
        //          0       1       2       3       4       5

        /// <summary>
        /// Internal Init procedure common for all type of containers.
        /// Holds all items
        /// </summary>
        /// <param name="items">Items to add to the container.</param>
        /// <param name="canvas">Reference to the Canvas to calculate the size and spacing of the items, which use different measures (canvas vs pixels).</param>
        public override void Init(List<ContainerItem> items, Canvas canvas)
        {
            base.Init(items, canvas);

            _rectTransform = GetComponent<RectTransform>();
            _rectTransform.pivot = new Vector2(0.5f, 0f);           // See image above, it sets the 0 on relative positions for sizes collapsed (default pivot wouldn't comply with this).
            _collapsedTotalSize = 0;

            ContainerItem citem;
            for (int i = 0; i < _items.Count; i++)
            {
                citem = _items[i];
                citem.rectTransform.pivot = new Vector2(0.5f, 0f);  // See image above, it sets the 0 on relative positions for sizes collapsed (default pivot wouldn't comply with this).
                // The spacing between the items is added below, so the spare room worked out from
                // the total leaves it free.
                _collapsedTotalSize += citem.collapsedSize;
            }

            _collapsedTotalSize += spacing * (_items.Count - 1);

            // Defines an initial size (all items collapsed). Starts with the last item (comply with layer order as set in the inspector) in order to be comfortable with position offsets. See image above.
            float offset = 0f;
            // Example: collapsed heights 40, 60, 50 and spacing 10 give item 2 y = 0, item 1 y =
            // 60 and item 0 y = 130.
            for (int i = (_items.Count - 1); i >= 0; i--)
            {
                citem = _items[i];
                citem.transform.localPosition = new Vector2(0f, offset);    // See image above
                // The width follows the container, so items always span it fully. Only the height
                // changes between states.
                citem.rectTransform.sizeDelta = new Vector2(_rectTransform.rect.size.x, citem.collapsedSize);   // Size collapsed.
                offset += spacing + citem.collapsedSize;
            }
        }

        /// <summary>
        /// Expands the desired item occulting the rest or giving it more space as desired.
        /// </summary>
        /// <param name="item">Item to expand.</param>
        /// <param name="instant">Instant move or apply duration set in constants.</param>
        public override void ExpandAndCloseOthers(ContainerItem item, bool instant, Action expandFinished)
        {
            base.ExpandAndCloseOthers(item, instant, expandFinished);

            // If item is not in _items, this stays 0 and the first item gets the spare room.
            int selectedIndex = 0;
            for (int i = 0; i < _items.Count; i++)
            {
                if (item == _items[i])
                {
                    selectedIndex = i;
                    break;
                }
            }

            // Moves all items.
            ContainerItem citem;
            // Reused across iterations: x stays 0, y builds up the running bottom edge and z is
            // refreshed per item.
            Vector3 itemPosition = Vector3.zero;
            Vector2 newSize = Vector2.zero;
            // Items are laid out from the last one upwards, so the last item sits at y = 0 and
            // each earlier item sits above the ones after it. This must match the order used in
            // Init and GetItemPosition.
            for (int i = (_items.Count - 1); i >= 0; i--)
            {
                citem = _items[i];
                itemPosition.z = citem.transform.localPosition.z;   // Mantains z position (Z order).

                // Moves the item.
                Dictionary<CurveTween.MoveKey, object> options = new Dictionary<CurveTween.MoveKey, object>()
                {
                    { CurveTween.MoveKey.INITIAL_POS, citem.transform.localPosition },
                    { CurveTween.MoveKey.FINAL_POS, itemPosition },
                    { CurveTween.MoveKey.IS_LOCAL_POS, true }, { CurveTween.MoveKey.DURATION, instant ? 0f : MOVE_DURATION }
                };
                // Stopping first makes a new call replace any move still running instead of mixing
                // with it.
                citem.curveTween.StopAllMovement();
                citem.curveTween.Move(options);

                // Sizes the item.
                if (i != selectedIndex)
                {
                    newSize = new Vector2(_rectTransform.rect.size.x, citem.collapsedSize);
                    itemPosition.y += citem.collapsedSize + spacing;
                }
                else
                {
                    // The selected item takes its own collapsed height plus all the height the
                    // collapsed items and the spacing leave free. Example: container 500 tall, three
                    // items collapsed at 50 each with no spacing (total 150), so the selected one
                    // becomes 50 + 500 - 150 = 400.
                    newSize = new Vector2(_rectTransform.rect.size.x, citem.collapsedSize + _rectTransform.rect.size.y - _collapsedTotalSize);
                    itemPosition.y += citem.collapsedSize + _rectTransform.rect.size.y - _collapsedTotalSize + spacing;
                }

                Dictionary<SizeTween.MoveKey, object> sizeOptions = new Dictionary<SizeTween.MoveKey, object>()
                {
                    { SizeTween.MoveKey.FINAL_SIZE, newSize },
                    { SizeTween.MoveKey.DURATION, instant ? 0f : EXPAND_DURATION },
                    { SizeTween.MoveKey.END_ACTION, i == selectedIndex ? expandFinished : null }
                };
                citem.sizeTween.StopExpanding();
                citem.sizeTween.Move(sizeOptions);
            }
        }

        /// <summary>
        /// Moves all the elements of the screen offscreen. Except selected item.
        /// </summary>
        /// <param name="citem">Item to keep in the current position.</param>
        /// <param name="instant">Instant move or apply duration set in constants.</param>
        public override void MoveElementsOfScreenExceptSelected(ContainerItem citem, bool instant)
        {
            base.MoveElementsOfScreenExceptSelected(citem, instant);

            CurveTween moveTweener;
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i] != citem)
                {
                    moveTweener = _items[i].curveTween;
                    Dictionary<CurveTween.MoveKey, object> options = new Dictionary<CurveTween.MoveKey, object>()
                        {
                            { CurveTween.MoveKey.INITIAL_POS, _items[i].transform.localPosition },
                            { CurveTween.MoveKey.FINAL_POS, new Vector3(moveTweener.transform.localPosition.x + Screen.width/_canvas.transform.localScale.x, moveTweener.transform.localPosition.y, moveTweener.transform.localPosition.z) },
                            { CurveTween.MoveKey.IS_LOCAL_POS, true }, { CurveTween.MoveKey.DURATION, instant ? 0f : MOVE_DURATION }
                        };
                    _items[i].curveTween.StopAllMovement();
                    _items[i].curveTween.Move(options);
                }
            }
        }

        /// <summary>
        /// Makes element fullscreen.
        /// </summary>
        /// <param name="citem">Item to make fullscreen.</param>
        /// <param name="instant">Instant move or apply duration set in constants.</param>
        /// <param name="fullscreenFinished">Action to invoke when movement finishes.</param>
        public override void MakeElementFullscreen(ContainerItem citem, bool instant, Action fullscreenFinished)
        {
            base.MakeElementFullscreen(citem, instant, fullscreenFinished);

            // Expands element try to fill the screen.
            Dictionary<SizeTween.MoveKey, object> sizeOptions = new Dictionary<SizeTween.MoveKey, object>()
            {
                { SizeTween.MoveKey.FINAL_SIZE, _rectTransform.rect.size },
                { SizeTween.MoveKey.DURATION, instant ? 0f : EXPAND_DURATION },
                { SizeTween.MoveKey.END_ACTION, fullscreenFinished }
            };
            citem.sizeTween.StopExpanding();
            citem.sizeTween.Move(sizeOptions);

            // Sets the element at the start position, to fill the screen.
            CurveTween moveTweener = citem.curveTween;
            Dictionary<CurveTween.MoveKey, object> options = new Dictionary<CurveTween.MoveKey, object>()
            {
                { CurveTween.MoveKey.INITIAL_POS, moveTweener.transform.localPosition },
                { CurveTween.MoveKey.FINAL_POS, new Vector3(moveTweener.transform.localPosition.x, 0f, moveTweener.transform.localPosition.z) },
                { CurveTween.MoveKey.IS_LOCAL_POS, true }, { CurveTween.MoveKey.DURATION, instant ? 0f : MOVE_DURATION }
            };
            moveTweener.StopAllMovement();
            moveTweener.Move(options);
        }

        /// <summary>
        /// Moves all the elements of the screen onscreen. Except selected item.
        /// </summary>
        /// <param name="citem">Item to keep in the current position.</param>
        /// <param name="instant">Instant move or apply duration set in constants.</param>
        public override void MoveElementsOnScreenExceptSelected(ContainerItem citem, bool instant)
        {
            base.MoveElementsOnScreenExceptSelected(citem, instant);

            CurveTween moveTweener;
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i] != citem)
                {
                    moveTweener = _items[i].curveTween;
                    Dictionary<CurveTween.MoveKey, object> options = new Dictionary<CurveTween.MoveKey, object>()
                        {
                            { CurveTween.MoveKey.INITIAL_POS, _items[i].transform.localPosition },
                            { CurveTween.MoveKey.FINAL_POS, new Vector3(moveTweener.transform.localPosition.x - Screen.width/_canvas.transform.localScale.x, moveTweener.transform.localPosition.y, moveTweener.transform.localPosition.z) },
                            { CurveTween.MoveKey.IS_LOCAL_POS, true }, { CurveTween.MoveKey.DURATION, instant ? 0f : MOVE_DURATION }
                        };
                    _items[i].curveTween.StopAllMovement();
                    _items[i].curveTween.Move(options);
                }
            }
        }

        /// <summary>
        /// Returns the element from fullscreen.
        /// </summary>
        /// <param name="citem">Item to return from fullscreen.</param>
        /// <param name="instant">Instant move or apply duration set in constants.</param>
        /// <param name="returnedFromFullscreen">Action to invoke when movement finishes.</param>
        public override void ReturnElementFromFullscreen(ContainerItem citem, bool instant, Action returnedFromFullscreen)
        {
            base.ReturnElementFromFullscreen(citem, instant, returnedFromFullscreen);

            // Shrinks element to fill the container previous size.
            Vector2 newSize = new Vector2(_rectTransform.rect.size.x, citem.collapsedSize + _rectTransform.rect.size.y - _collapsedTotalSize);

            Dictionary<SizeTween.MoveKey, object> sizeOptions = new Dictionary<SizeTween.MoveKey, object>()
            {
                { SizeTween.MoveKey.FINAL_SIZE, newSize },
                { SizeTween.MoveKey.DURATION, instant ? 0f : EXPAND_DURATION },
                { SizeTween.MoveKey.END_ACTION, returnedFromFullscreen }
            };
            citem.sizeTween.StopExpanding();
            citem.sizeTween.Move(sizeOptions);

            // Moves element to it's previous poisition. If all the element are collapsed will move to the very bottom position.
            CurveTween moveTweener = citem.curveTween;
            Dictionary<CurveTween.MoveKey, object> options = new Dictionary<CurveTween.MoveKey, object>()
            {
                { CurveTween.MoveKey.INITIAL_POS, moveTweener.transform.localPosition },
                { CurveTween.MoveKey.FINAL_POS, GetItemPosition(citem) },
                { CurveTween.MoveKey.IS_LOCAL_POS, true }, { CurveTween.MoveKey.DURATION, instant ? 0f : MOVE_DURATION }
            };
            moveTweener.StopAllMovement();
            moveTweener.Move(options);
        }

        /// <summary>
        /// Gets the item final position, so it's all visible when collapsed, assuming all the other items are at 0 position.
        /// </summary>
        /// <param name="citem">Item to get its position.</param>
        /// <returns>The point in which the item has to be located.</returns>
        private Vector3 GetItemPosition(ContainerItem citem)
        {
            Vector3 itemPosition = new Vector3(0f, 0f, citem.transform.localPosition.z);
            // Adds up the collapsed height and spacing of every item after citem in the list,
            // because those sit below it. This matches the y that ExpandAndCloseOthers gives a
            // selected item.
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                if (_items[i] != citem)
                {
                    itemPosition.y += _items[i].collapsedSize + spacing;
                }
                else
                {
                    // We've reached the selected element.
                    return itemPosition;
                }
            }
            // Only reached when citem is not in the list, and then it returns the top of the whole
            // collapsed stack.
            return itemPosition;
        }
    }
}
