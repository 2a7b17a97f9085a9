/*
 * Holds one item and its selection flag for a button in ZenmevelButtonToggleSet_KeyboardNavigable.
 * The set reads and writes both fields, and the empty input and render overrides leave all
 * behaviour to it.
 */
using UnityEngine;

/// <summary>
/// Used inside of ZenmevelButtonToggleSet_KeyboardNavigable
/// </summary>
public class ZenmevelButtonToggle_KeyboardNavigable<ItemType>: AbstractZenmevelControl
{
    public ItemType Item = default(ItemType);
    public bool IsSelected = false;

    public ZenmevelButtonToggle_KeyboardNavigable()
    {
    }

    /// <summary>
    /// Assigning an item always clears the selection, so a reused entry never carries an old
    /// selection over.
    /// </summary>
    public void SetItem(ItemType Item)
    {
        this.Item = Item;
        this.IsSelected = false;
    }


    public void ClearSelection()
    {
        this.IsSelected = false;
    }

    //handled at the controlset level
    public override void OnPreShow()
    {
    }
    public override void OnInput(Vector3 MousePositionFromTopLeft)
    {
    }

    public override void RenderNonGUI( UnityRenderer R, DrawLayer DrawLayer, Color DrawColor, Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
    {
    }


    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
    }
}
