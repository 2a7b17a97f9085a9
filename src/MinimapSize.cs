/// <summary>
/// Minimap sizes from Small = 0 through Large = 2.
/// </summary>
public enum MinimapSize
{
	Small,
	Medium,
	Large
}
