/// <summary>
/// Link values of a new DeviceMap row (child, next and previous sibling) as the device page passes
/// them; the folder page passes -1 in the same places, so each is -1 ("none").
/// </summary>
public static class StaFilter
{
    public const int OBJECT_USER = -1;
    public const int GROUP_ALLDEVICE = -1;
    public const int NULL = -1;
}
