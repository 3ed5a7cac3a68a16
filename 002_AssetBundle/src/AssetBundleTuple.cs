/// <summary>
/// Holds one asset bundle's name, byte size and checksum as public fields.
/// </summary>
public class AssetBundleTuple
{
    public string name;
    public long size;
    public string checksum;
}
