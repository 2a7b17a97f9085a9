
/// <summary>
/// Only RemoveAndBreak removes the item, and it also stops the iteration; there is no member for
/// removing and continuing.
/// </summary>
public enum ProcessorDelegateReturnType {
	/// <summary>
	/// Return this normally.  The next item of the list will be processed.
	/// </summary>
	Continue,
	/// <summary>
	/// Return this to break out of the iteration without processing the rest of the
	/// items in the list.
	/// </summary>
	Break,
	/// <summary>
	/// Return this to remove this item from the list of things to process, and break at
	/// the same time.
	/// </summary>
	RemoveAndBreak,
}
