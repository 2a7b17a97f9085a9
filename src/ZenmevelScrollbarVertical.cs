/*
 * Draws a vertical scrollbar pinned to the right edge of its parent and keeps a scroll offset
 * between 0 and MaxScrollingOffset for the owning window to read. RenderNonGUI stretches the bar
 * to the parent's height and sizes the thumb by how much content fits. It also stores the screen
 * hit area and thumb travel that OnInput uses for dragging, so dragging depends on an earlier
 * render. Dragging turns mouse movement into offset in proportion to thumb travel, and the wheel
 * moves the offset 30 units per unit of delta. Two helpers decide whether a scrolled element is
 * drawn and how much it fades near the area's edges.
 */
using System;

using UnityEngine;

using Random = UnityEngine.Random;

    /// <summary>
    ///  A scrollbar control that just renders the bar and can be queried for its current scrolling offset
    /// </summary>
    public class ZenmevelScrollbarVertical : AbstractZenmevelControl {
        public bool IsMouseDown = false;

        /// <summary>
        /// Mouse position and offset at the press, so drag movement is measured from the start
        /// rather than frame to frame.
        /// </summary>
        private Vector3 dragStartMousePositionFromTopLeft;
        private float dragStartCurrentScrollingOffset;

        /// <summary>
        /// Screen rect from the last render, widened by 6 pixels on each side for easier hit
        /// testing.
        /// </summary>
        private Rect lastAdjustedScreenBoundsForInput;


        /// <summary>
        /// The current offset value. Is bound between 0 and MaxScrollingOffset
        /// </summary>
        public float CurrentScrollingOffset = 0;

        /// <summary>
        /// The maximum scrolling value. If there isn't enough elements to display at all, then this will be 0 and the control will not display.
        /// </summary>
        public float MaxScrollingOffset = 0;


        /// <summary>
        /// If this is true, then we did render. Useful for checking before checking the CurrentScrollingOffset value ... if the implementing parent
        /// window only wants to look at it if the scrollbar is currently visible at all.
        /// </summary>
        public bool DidRenderOnLastAttempt = false;


        /// <summary>
        /// Pixels the thumb can travel, from the last render. Dragging uses it to map mouse
        /// distance to offset.
        /// </summary>
        private float lastMaxThumbOffset = 0;


        public ZenmevelScrollbarVertical() {
            // A 2-pixel-wide bar starting 6 pixels down. RenderNonGUI later sets its x and height
            // from the parent.
            childBounds.width = 2;
            childBounds.y=6;
        }


        public override void OnPreShow() {
            // Any drag in progress is dropped when the control is shown again.
            IsMouseDown = false;
        }


        public override void OnInput(Vector3 MousePositionFromTopLeft) {
            if ( IsEnabled == false || IsVisible == false)
                return;

            // With nothing to scroll, no drag can start or continue.
            if ( MaxScrollingOffset <= 0)
                return;

            // A press inside the last rendered hit area starts a drag and records the starting
            // mouse position and offset.
            if (ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse &&
                ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.mouseDown &&
                IsMouseDown == false)
            {
                if (lastAdjustedScreenBoundsForInput.Contains(MousePositionFromTopLeft))
                {
                    IsMouseDown = true;
                    dragStartMousePositionFromTopLeft = MousePositionFromTopLeft;
                    dragStartCurrentScrollingOffset = CurrentScrollingOffset;
                }
            }


            // A mouse release ends the drag.
            if (ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse &&
                ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.mouseUp &&
                IsMouseDown == true)
                IsMouseDown = false;


            if (IsMouseDown)
            {
                // The offset moves by the same fraction of MaxScrollingOffset as the mouse moved
                // along the thumb travel. With 200 pixels of travel and a max of 600, dragging 50
                // pixels adds 150, then the result is clamped to 0 through max.
                float MouseYDifference = MousePositionFromTopLeft.y - dragStartMousePositionFromTopLeft.y;
                CurrentScrollingOffset = dragStartCurrentScrollingOffset + (MouseYDifference / lastMaxThumbOffset) * MaxScrollingOffset;
                if (CurrentScrollingOffset < 0)
                    CurrentScrollingOffset = 0;

                if (CurrentScrollingOffset > MaxScrollingOffset)
                    CurrentScrollingOffset = MaxScrollingOffset;

                // While dragging, the mouse-down event is consumed on every input pass.
                ZenmevelMouseInput.Instance.ConsumeMouseDownEvent();
            }
        }


        public override void HandleMouseWheel(float MouseWheelDelta)
        {
            // A positive delta lowers the offset: delta 1 subtracts 30. The result is then clamped
            // to max and to 0.
            CurrentScrollingOffset -= MouseWheelDelta * 30f;
            if (CurrentScrollingOffset > MaxScrollingOffset)
                CurrentScrollingOffset = MaxScrollingOffset;

            if (CurrentScrollingOffset < 0)
                CurrentScrollingOffset = 0;
        }


        public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft) {
            // Reset first so every early return below reports that nothing was drawn.
            DidRenderOnLastAttempt = false;
            if ( IsEnabled == false || IsVisible == false)
                return;

            // Clamping happens before the early return, so the offset stays in range even when the
            // bar is not drawn. If max is 0 or less, the offset ends at 0.
            if (CurrentScrollingOffset > MaxScrollingOffset)
                CurrentScrollingOffset = MaxScrollingOffset;

            if (CurrentScrollingOffset < 0)
                CurrentScrollingOffset = 0;

            if (MaxScrollingOffset <= 0 || ParentBounds.height <= 0 )
                return;

            //stretch out the scrollbar vertically
            childBounds.x = ParentBounds.width - childBounds.width - 6;
            childBounds.height = ParentBounds.height - (6 + 6);


            Rect elementRect = GetBounds(ParentBounds);

            lastAdjustedScreenBoundsForInput = elementRect;
            // With the bar's width of 2, the hit area becomes 14 pixels wide.
            lastAdjustedScreenBoundsForInput.x = lastAdjustedScreenBoundsForInput.x - 6;
            lastAdjustedScreenBoundsForInput.width = lastAdjustedScreenBoundsForInput.width + 12;


            R.Draw9PartSprite(Game.defVerticalScrollbar, Mathf.RoundToInt(elementRect.x), Mathf.RoundToInt(elementRect.y), Mathf.RoundToInt(elementRect.width), Mathf.RoundToInt(elementRect.height), true, DrawIn.ScreenUnits, DrawColor, DrawLayer);

            //now, the thumb...

            elementRect.y = elementRect.y + 1;
            elementRect.height = elementRect.height - 2;
            elementRect.width = elementRect.width - 1;

            // Thumb size is the visible fraction of the content: parent height 300 with max offset
            // 600 gives 300/900, a third of the track.
            float HeightProportion = ParentBounds.height / (MaxScrollingOffset + ParentBounds.height);
            float ThumbHeight = (elementRect.height) * HeightProportion;

            lastMaxThumbOffset = (elementRect.height) - ThumbHeight;
            // The thumb position is proportional: offset 300 of 600 places it halfway along its
            // travel.
            float RealThumbOffset = lastMaxThumbOffset * (CurrentScrollingOffset / MaxScrollingOffset);
            if (RealThumbOffset > lastMaxThumbOffset)
                RealThumbOffset = lastMaxThumbOffset;

            R.Draw9PartSprite(Game.defVerticalScrollbarThumb, Mathf.RoundToInt(elementRect.x), Mathf.RoundToInt(elementRect.y + RealThumbOffset), Mathf.RoundToInt(elementRect.width), Mathf.RoundToInt(ThumbHeight), true, DrawIn.ScreenUnits, DrawColor, DrawLayer);

            DidRenderOnLastAttempt = true;
        }



        /// <summary>
        /// True when the element reaches within HalfHeight of the area on either side. With an area
        /// of 100 to 400 and HalfHeight 20, Y 85 passes (105 &gt; 100) but Y 80 does not.
        /// </summary>
        public bool CalculateShouldDrawElementAtAll(float buttonRectY, float HalfHeight, float MinScrollingAreaY, float MaxScrollingAreaY)
        {
            return (buttonRectY + HalfHeight > MinScrollingAreaY &&
                    buttonRectY - HalfHeight < MaxScrollingAreaY );
        }
        /// <summary>
        /// Alpha falls linearly across an edge. With MinY 100 and HalfHeight 20, Y 90 gives (20 -
        /// 10) / 20 = 0.5. Near the bottom, Y plus twice HalfHeight is compared to MaxY, so Y 370
        /// with MaxY 400 gives (20 - 10) / 20 = 0.5.
        /// </summary>
        public float CalculateFadeColorAlpha(float buttonRectY, float HalfHeight, float MinScrollingAreaY, float MaxScrollingAreaY)
        {
            if (buttonRectY < MinScrollingAreaY)
                return (HalfHeight - (MinScrollingAreaY - buttonRectY)) / HalfHeight;
            else if (buttonRectY + HalfHeight + HalfHeight > MaxScrollingAreaY)
                return (HalfHeight - ((buttonRectY + HalfHeight + HalfHeight) - MaxScrollingAreaY)) / HalfHeight;
            else
                return 1;
        }


        /// <summary>
        /// Draws nothing. All drawing happens in RenderNonGUI.
        /// </summary>
        public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft) {
        }
    }
