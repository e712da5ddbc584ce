using System;

/// <summary>
/// A run of levels, from and to included, played on the scene named map.
/// </summary>
[Serializable]
public class Chapter
{
    public int from;
    public int to;
    public string map;
}
