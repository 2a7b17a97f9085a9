using System;

/// <summary>
/// This abstract class is used when delegates on a GUI should remain "open" for
/// a while, such as because they open a dialog of some kind.  When that happens,
/// it simply means we make and queue one of these up, and then after the GUI
/// pass has completed and any additional delegates kicked off, we loop through all the
/// created queued delegates and execute them.
/// </summary>
public abstract class ZenmevelQueuedClickDelegate
{
    /// <summary>
    /// Run after the GUI pass has finished, so a handler that opens a dialog does not change
    /// controls while they are still being drawn.
    /// </summary>
    public abstract void Execute();
}

/// <summary>
/// Holds a button click until the queue is drained; the right-click flag is captured at click time,
/// not read again at execution.
/// </summary>
public class ZenmevelQueuedButtonClickDelegate : ZenmevelQueuedClickDelegate
{
    private ZenmevelButtonClickDelegate Delegate;
    private bool WasRightClick;
    public ZenmevelQueuedButtonClickDelegate(ZenmevelButtonClickDelegate Delegate, bool WasRightClick)
    {
        this.Delegate = Delegate;
        this.WasRightClick = WasRightClick;
    }
    public override void Execute()
    {
        this.Delegate(WasRightClick);
    }
}

/// <summary>
/// Holds a click on one item of a button set, with the item and both click flags fixed when the
/// click happened.
/// </summary>
public class ZenmevelQueuedButtonSetItemClickDelegate<T> : ZenmevelQueuedClickDelegate
{
    private ZenmevelButtonSetItemClicked<T> Delegate;
    private T Item;
    private bool IsDoubleClick;
    private bool IsRightClick;
    public ZenmevelQueuedButtonSetItemClickDelegate(ZenmevelButtonSetItemClicked<T> Delegate, T Item, bool IsDoubleClick, bool IsRightClick)
    {
        this.Delegate = Delegate;
        this.Item = Item;
        this.IsDoubleClick = IsDoubleClick;
        this.IsRightClick = IsRightClick;
    }
    public override void Execute()
    {
        this.Delegate(Item, IsDoubleClick, IsRightClick);
    }
}

/// <summary>
/// Also keeps the item's screen rectangle and click point, so the handler can place follow-up UI
/// relative to where the click landed.
/// </summary>
public class ZenmevelQueuedCustomDrawItemClickedDelegate<T> : ZenmevelQueuedClickDelegate
{
    private ZenmevelCustomDrawItemClicked<T> Delegate;
    private T Item;
    private bool IsDoubleClick;
    private bool IsRightClick;
    private ZenmevelRectangle ScreenDrawRect;
    private ZenmevelPoint ClickPoint;
    public ZenmevelQueuedCustomDrawItemClickedDelegate(ZenmevelCustomDrawItemClicked<T> Delegate, T Item, ZenmevelRectangle ScreenDrawRect, ZenmevelPoint ClickPoint, bool IsDoubleClick, bool IsRightClick)
    {
        this.Delegate = Delegate;
        this.Item = Item;
        this.IsDoubleClick = IsDoubleClick;
        this.IsRightClick = IsRightClick;
        this.ScreenDrawRect = ScreenDrawRect;
        this.ClickPoint = ClickPoint;
    }
    public override void Execute()
    {
        this.Delegate(Item, this.ScreenDrawRect, this.ClickPoint, IsDoubleClick, IsRightClick);
    }
}

/// <summary>
/// Holds a selection change for a single-select control until the queue is drained.
/// </summary>
public class ZenmevelQueuedSingleSelectItemClickDelegate<T> : ZenmevelQueuedClickDelegate
{
    private ZenmevelSingleSelectSelectionChangedDelegate<T> Delegate;
    private T Item;
    public ZenmevelQueuedSingleSelectItemClickDelegate(ZenmevelSingleSelectSelectionChangedDelegate<T> Delegate, T Item)
    {
        this.Delegate = Delegate;
        this.Item = Item;
    }
    public override void Execute()
    {
        this.Delegate(Item);
    }
}
