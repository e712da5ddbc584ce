using System.Collections.Generic;
using UnityEngine;

public class ChapterManager : MonoBehaviour
{
    public static ChapterManager share;

    public List<Chapter> chapters = new List<Chapter>();

    /// <summary>
    /// Entry n - 1 holds level n.
    /// </summary>
    public List<LevelData> levels = new List<LevelData>();

    private void Awake()
    {
        share = this;
    }

    /// <summary>
    /// The chapter holding the current level; past the last chapter, the last one.
    /// </summary>
    public Chapter GetCurrentChapter()
    {
        var level = Level.CurrentLevel;
        return chapters.Find(c => c.from <= level && level <= c.to) ?? chapters[chapters.Count - 1];
    }
}
