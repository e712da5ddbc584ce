/*
 * One level's two waves plus boss and slot-unlock flags; its enemy count sums both waves' spawn
 * slots, empty ones included.
 */
using System;

[Serializable]
public class LevelData
{
    public int level;
    public WaveData wave1 = new WaveData();
    public WaveData wave2 = new WaveData();
    public bool isBoss;
    public bool unlockNewSlot;
    public int unlockSlotIndex;

    public int EnemyAmount => wave1.EnemyAmount + wave2.EnemyAmount;

    //本章最后一关
    public bool IsLastLevel => ChapterManager.share.chapters.Exists(c => c.to == level);
}
