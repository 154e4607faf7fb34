using System;
using System.Collections.Generic;

/// <summary>
/// Receives the cross promotion patch: the shared patch list, the action to run when done, and
/// the result.
/// </summary>
public interface IMgPatchListner
{
    Dictionary<string, MgPatchData> PatchList { get; set; }
    Action Reaction { get; set; }

    void OnPatchCompleted(EMgPatcherResult eResult);
}
