/// <summary>
/// Result codes; after ERROR, DISABLE is 2, REQUEST 3 and LIST_EMPTY 4.
/// </summary>
public enum EMgPatcherResult
{
    SUCCESS = 0,
    ERROR = 1,
    DISABLE,
    REQUEST,
    LIST_EMPTY
}
