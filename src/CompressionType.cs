/// <summary>
/// None is 0 and OptionalCompressed is 4, and there is no Length member.
/// </summary>
public enum CompressionType
{
	None,
	AlwaysCompressed,
	AlwaysCompressedUnlessLowCompression,
	UsuallyCompressed,
	OptionalCompressed
}
