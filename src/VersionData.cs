/// <summary>
/// Pairs a version number with a download location string, built in one call through Create.
/// </summary>
public struct VersionData
{
    public int VersionNumber;
    public string DownloadLocation;

    public static VersionData Create( int VersionNumber, string DownloadLocation )
    {
        VersionData Data;
        Data.VersionNumber = VersionNumber;
        Data.DownloadLocation = DownloadLocation;
        return Data;
    }
}
