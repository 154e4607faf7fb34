/// <summary>
/// What MgDownloader does for a game's icon: CREATE (no history yet) and UPDATE (the server's file
/// changed) download it, EXIST uses the cached file, NONE (no data folder) does nothing.
/// </summary>
public enum ETryImageDownloadState
{
    NONE,
    CREATE,
    UPDATE,
    EXIST
}
