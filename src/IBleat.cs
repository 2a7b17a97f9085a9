/// <summary>
/// Contract for a ticker message: wrapped and unwrapped text with their measured sizes, an icon,
/// and an out-of-date check.
/// </summary>
public interface IBleat
{
	string GetUnwrappedText();

	string GetWrappedText();

	int GetUnwrappedWidthForTicker();

	int GetWrappedHeight();

	GameImage GetIcon();

	bool GetIsOutOfDate();
}
