/*
 * A base for GUI controls that hold their position relative to a parent rectangle, test whether
 * the mouse is over them, and expose show, input, GUI-render and non-GUI render hooks for
 * subclasses to implement. Mouseover testing reads the global dropdown state on
 * ZenmevelGUIManager, so a dropdown expanded by another control blocks hovering over whatever lies
 * beneath it.
 */
using System;
using UnityEngine;

public abstract partial class AbstractZenmevelControl {

    public AbstractZenmevelWindow LastDrawnInWindow = null;
    /// <summary>
    /// Offset and size relative to the parent rectangle passed into rendering, not absolute screen
    /// coordinates; GetBounds turns it into absolute bounds.
    /// </summary>
    public Rect childBounds = new Rect(0, 0, 0, 0);
    public int RestrictExpandedDropdownToBeAboveThisY = -1;
    public bool IsDropdown = false, IsVisible = true, IsEnabled = true, CanReceiveMouseInput = true;

    private ZenmevelControlMouseoverDelegate mouseoverDelegate = null;

    protected AbstractZenmevelControl () {
    }

    public void SetBounds (Rect NewBounds) {
        this.childBounds = NewBounds;
    }

    public void SetWidth (float NewWidth) {
        this.childBounds.width = NewWidth;
    }

    public void SetHeight (float NewHeight) {
        this.childBounds.height = NewHeight;
    }

    protected Rect GetBounds (Rect ParentZenmevelRectangle) {
        // Only the position is shifted by the parent's top-left corner, and the size is kept. With
        // a parent at (100, 50) and childBounds (10, 20, 80, 30), the result is (110, 70, 80, 30).
        return new Rect(ParentZenmevelRectangle.xMin + this.childBounds.xMin, ParentZenmevelRectangle.yMin + childBounds.yMin, childBounds.width, childBounds.height);
    }

    public void SetMouseoverDelegate (ZenmevelControlMouseoverDelegate NewMouseoverDelegate) {
        this.mouseoverDelegate = NewMouseoverDelegate;
    }

    /// <summary>
    /// Returns true only when the point lies inside the given absolute bounds and is not covered by
    /// another control's expanded dropdown. When it returns true, it also optionally flags the
    /// cursor as over something clickable and fires the mouseover delegate.
    /// </summary>
    protected bool TryMouseoverEvent (Rect AbsoluteControlBounds, Vector3 MousePositionFromTopLeft, bool CountAsClickableElement) {
        if (!AbsoluteControlBounds.Contains(MousePositionFromTopLeft))
            return false;
        else if (ZenmevelGUIManager.Instance.ExpandedDropdown != null
              && ZenmevelGUIManager.Instance.ExpandedDropdown != this
              && ZenmevelGUIManager.Instance.ExpandedDropdownWindowBounds.Contains(MousePositionFromTopLeft)) {
            return false;
        } else {
            if (CountAsClickableElement)
                Game.Instance.MouseCursorWasOverClickableElementSinceLastCheck = true;
            if (this.mouseoverDelegate == null)
                return true;
            this.mouseoverDelegate();
            return true;
        }
    }

    public abstract void OnPreShow ();
    /// <summary>
    /// The MousePositionFromTopLeft is relative to the window, and is NOT in GUI or world space.  It is simply how many px from the left or the top.
    /// </summary>
    /// <param name="MousePositionFromTopLeft"></param>
    public abstract void OnInput (Vector3 MousePositionFromTopLeft);
    public abstract void Render (Rect ParentZenmevelRectangle, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft);
    public virtual void HandleMouseWheel (float MouseWheelDelta) { }
    public virtual bool HandleMouseWheel (float MouseWheelDelta, Vector2 MousePositionFromTopLeftIncludingScrollOffsetCurrent) { return false; }
    public abstract void RenderNonGUI (UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft);
}
