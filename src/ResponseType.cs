
/// <summary>
/// Three response lengths: Normal at 0, Short at 1 and VeryShort at 2.
/// </summary>
public enum ResponseType {
	Normal,
	Short,
	VeryShort,
}
