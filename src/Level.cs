using UnityEngine;

public static class Level
{
    /// <summary>
    /// Saved; raising it past the best level raises the best level too.
    /// </summary>
    public static int CurrentLevel
    {
        get { return PlayerPrefs.GetInt("CurrentLevel", 1); }
        set
        {
            PlayerPrefs.SetInt("CurrentLevel", value);
            if (value > BestLevel)
            {
                BestLevel = value;
            }
        }
    }

    public static int BestLevel
    {
        get { return PlayerPrefs.GetInt("BestLevel", 1); }
        private set { PlayerPrefs.SetInt("BestLevel", value); }
    }

    //购买炮塔花费
    public static int BuyTurretCosts => 100 * CurrentLevel;

    /// <summary>
    /// After a defeat sent the player back below a boss level already reached, the boss can be
    /// fought again.
    /// </summary>
    public static bool CanFightBoss => BestLevel > CurrentLevel && GetLevelData(CurrentLevel + 1).isBoss;

    public static LevelData CurrentLevelData => GetLevelData(CurrentLevel);

    /// <summary>
    /// Levels past the last one keep the last level's data.
    /// </summary>
    public static LevelData GetLevelData(int n)
    {
        var levels = ChapterManager.share.levels;
        return levels[Mathf.Clamp(n, 1, levels.Count) - 1];
    }
}
