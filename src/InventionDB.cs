using System.Collections.Generic;

/// <summary>
/// One invention: its lobby status value at levels 1..Value.Count (the maximum level).
/// </summary>
public class InventionDB
{
    public List<float> Value;
}
