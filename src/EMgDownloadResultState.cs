/// <summary>
/// Cast to EMgPatcherResult by MgDownloader: SUCCESS and FAIL share the values of
/// EMgPatcherResult.SUCCESS and ERROR.
/// </summary>
public enum EMgDownloadResultState
{
    SUCCESS = EMgPatcherResult.SUCCESS,
    FAIL = EMgPatcherResult.ERROR
}
