/// <summary>
/// Returns the DiseaseTypeData entry for a DiseaseType by indexing Lookup with the enum's integer
/// value.
/// </summary>
public static class DiseaseTypeExtensionMethods
{
    public static DiseaseTypeData GetData(this DiseaseType Type)
    {
        return DiseaseTypeData.Lookup[(int)Type];
    }
}
//end of file
