/// <summary>
/// Keys of MgPatch's per-platform key table.
/// </summary>
public enum EJsonKeyType
{
    ALLOW_COUNTRIES = 1,
    DENY_COUNTRIES = 2,
    UNIQUE_ID = 3,
    STORE_URL = 4
}
