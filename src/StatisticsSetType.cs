/// <summary>
/// Two values: PerInstallation 0, which is the default, and PerWorld 1.
/// </summary>
public enum StatisticsSetType : int
{
    PerInstallation = 0,
    PerWorld = 1
}
