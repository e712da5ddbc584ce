/*
 * Rolls what a chest of a given type yields, then walks the player through any turrets that came
 * out new. CalculateChestContent reads the chest's content settings from ItemManager and rolls
 * consumables, tools and turret cards, recording turret ids to announce in _newTurrets.
 * CheckUnlockNewTurret, called afterwards, starts a coroutine that opens the unlock panel for each
 * recorded id in turn, advancing only when NextNewTurret is called. GetAdditionCard rolls one
 * extra consumable or turret card from the same settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class ChestManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no duplicate check, so the most recently awakened instance wins.
    /// </summary>
    public static ChestManager inst;

    /// <summary>
    /// Ids to show in the unlock panel, rebuilt by each CalculateChestContent call and kept until
    /// the next one, so CheckUnlockNewTurret announces the last calculated chest.
    /// </summary>
    List<string> _newTurrets = new List<string>();
    /// <summary>
    /// Index of the id whose panel is showing; NextNewTurret moves it, which releases the waiting
    /// coroutine.
    /// </summary>
    private int _showNewTurretIndex = 0;
    private Coroutine _coroutine;

    private void Awake()
    {
        inst = this;
    }

    /// <summary>
    /// Entries come in this order: consumables first, then either a fixed set or rolled tools
    /// followed by turret cards sorted by rarity.
    /// </summary>
    public List<ChestContentDetail> CalculateChestContent(ChestType t)
    {
        // Cleared first so that ids from an earlier chest are not announced again for this one.
        _newTurrets.Clear();
        ChestContent setting = ItemManager.inst.Chests[t].contentSetting;
        List<ChestContentDetail> newContents = new List<ChestContentDetail>();
        // 计算消耗品
        foreach (var i in setting.consumables)
        {
            // Each consumable rolls on its own: a prob of 0.3 adds it on about 30% of opens, and a
            // prob of 1 or more always adds it, since the inclusive draw never exceeds 1.
            if (Random.Range(0f, 1f) <= i.prob)
            {
                newContents.Add(new ChestContentDetail
                {
                    itemId = i.itemId,
                    count = i.num.GetRandomValue()
                });
            }
        }

        //增加宝箱1固定道具
        if (t == ChestType.Boss1 && Level.CurrentLevel <= 26)
        {
            // Boss1 chests up to level 26 give their consumables plus a fixed set at levels 6, 11,
            // 16, 21 and 26, with no tool or random turret rolls. At any other level up to 26 they
            // return the consumables alone.
            if (Level.CurrentLevel == 6)
            {
                TurretItem item = ItemManager.GetTurretItem(TurretType.Type_1, TurretRarity.Common);
                newContents.Add(new ChestContentDetail()
                {
                    count = 1,
                    itemId = item.id
                });
                TurretItem item2 = ItemManager.GetTurretItem(TurretType.Type_4, TurretRarity.Common);
                newContents.Add(new ChestContentDetail()
                {
                    count = 1,
                    itemId = item2.id
                });
                // Only the Type_4 turret is flagged for the unlock panel here; the Type_1 card is
                // not.
                _newTurrets.Add(item2.id);
            }

            if (Level.CurrentLevel == 11)
            {
                TurretItem item = ItemManager.GetTurretItem(TurretType.Type_1, TurretRarity.Common);
                newContents.Add(new ChestContentDetail()
                {
                    count = 2,
                    itemId = item.id
                });
                TurretItem item2 = ItemManager.GetTurretItem(TurretType.Type_4, TurretRarity.Common);
                newContents.Add(new ChestContentDetail()
                {
                    count = 1,
                    itemId = item2.id
                });
            }

            if (Level.CurrentLevel == 16)
            {
                newContents.Add(new ChestContentDetail()
                {
                    count = 2,
                    itemId = ItemManager.Builder.id
                });
                newContents.Add(new ChestContentDetail()
                {
                    count = 1,
                    itemId = ItemManager.Location.id
                });
                TurretItem item = ItemManager.GetTurretItem(TurretType.Type_2, TurretRarity.Common);
                newContents.Add(new ChestContentDetail()
                {
                    count = 2,
                    itemId = item.id
                });
                TurretItem item2 = ItemManager.GetTurretItem(TurretType.Type_3, TurretRarity.Common);
                newContents.Add(new ChestContentDetail()
                {
                    count = 1,
                    itemId = item2.id
                });
            }

            if (Level.CurrentLevel == 21)
            {
                newContents.Add(new ChestContentDetail()
                {
                    count = 2,
                    itemId = ItemManager.Builder.id
                });
                newContents.Add(new ChestContentDetail()
                {
                    count = 1,
                    itemId = ItemManager.Location.id
                });
                TurretItem item = ItemManager.GetTurretItem(TurretType.Type_3, TurretRarity.Common);
                newContents.Add(new ChestContentDetail()
                {
                    count = 2,
                    itemId = item.id
                });
                TurretItem item2 = ItemManager.GetTurretItem(TurretType.Type_4, TurretRarity.Common);
                newContents.Add(new ChestContentDetail()
                {
                    count = 2,
                    itemId = item2.id
                });
            }

            if (Level.CurrentLevel == 26)
            {
                newContents.Add(new ChestContentDetail()
                {
                    count = 2,
                    itemId = ItemManager.Builder.id
                });
                newContents.Add(new ChestContentDetail()
                {
                    count = 1,
                    itemId = ItemManager.Location.id
                });
                TurretItem item = ItemManager.GetTurretItem(TurretType.Type_2, TurretRarity.Common);
                newContents.Add(new ChestContentDetail()
                {
                    count = 1,
                    itemId = item.id
                });
                TurretItem item2 = ItemManager.GetTurretItem(TurretType.Type_4, TurretRarity.Common);
                newContents.Add(new ChestContentDetail()
                {
                    count = 1,
                    itemId = item2.id
                });
                TurretItem item3 = ItemManager.GetTurretItem(TurretType.Type_1, TurretRarity.Rare);
                newContents.Add(new ChestContentDetail()
                {
                    count = 1,
                    itemId = item3.id
                });
                // At this level only the Rare Type_1 card is announced.
                _newTurrets.Add(item3.id);
            }

            // Returning here skips the tool and turret rolls below.
            return newContents;
        }

        // Builder chests at level 14 likewise swap the tool and turret rolls for a fixed set, and
        // both turret cards are announced.
        if (t == ChestType.Builder && Level.CurrentLevel == 14)
        {
            newContents.Add(new ChestContentDetail()
            {
                count = 1,
                itemId = ItemManager.Builder.id
            });
            TurretItem item = ItemManager.GetTurretItem(TurretType.Type_2, TurretRarity.Common);
            newContents.Add(new ChestContentDetail()
            {
                count = 1,
                itemId = item.id
            });
            TurretItem item2 = ItemManager.GetTurretItem(TurretType.Type_3, TurretRarity.Common);
            newContents.Add(new ChestContentDetail()
            {
                count = 1,
                itemId = item2.id
            });
            _newTurrets.Add(item.id);
            _newTurrets.Add(item2.id);
            return newContents;
        }

        // 计算工具
        foreach (var i in setting.tools)
        {
            // A Location tool is never rolled once ItemManager.Location reports IsMax.
            if (i.itemId == ItemManager.Location.id && ItemManager.Location.IsMax)
                continue;
            if (Random.Range(0f, 1f) <= i.prob)
            {
                newContents.Add(new ChestContentDetail
                {
                    itemId = i.itemId,
                    count = i.num.GetRandomValue()
                });
            }
        }

        int cardAmount = setting.turrets.cardAmount;
        int guaranteeRare = setting.turrets.guaranteeRare;
        int guaranteeEpic = setting.turrets.guaranteeEpic;
        // Guaranteed cards come out of the total: cardAmount 5 with guaranteeRare 1 and
        // guaranteeEpic 0 gives 4 weighted draws plus 1 Rare. If the guarantees exceed cardAmount,
        // the count goes negative and the weighted loop runs zero times.
        int turretAmount = cardAmount - guaranteeRare - guaranteeEpic;

        List<ChestContentDetail> newTowerCardContents = new List<ChestContentDetail>();
        for (int i = 0; i < turretAmount; i++)
        {
            TurretRarity r = GetTurretRarity(setting.turrets);
            AddTurretContentToList(r, newTowerCardContents);
        }

        for (int i = 0; i < guaranteeRare; i++)
        {
            AddTurretContentToList(TurretRarity.Rare, newTowerCardContents);
        }

        for (int i = 0; i < guaranteeEpic; i++)
        {
            AddTurretContentToList(TurretRarity.Epic, newTowerCardContents);
        }

        // Sorts ascending by the numeric rarity value through the enum difference, so lower
        // rarities come first in the returned list.
        newTowerCardContents.Sort((x, y) =>
            ItemManager.GetTurretItem(x.itemId).rarity - ItemManager.GetTurretItem(y.itemId).rarity);

        newContents.AddRange(newTowerCardContents);
        return newContents;
    }

    /// <summary>
    /// Returns null when the drawn type is neither Consumable nor Turret.
    /// </summary>
    public ChestContentDetail GetAdditionCard(ChestType t)
    {
        // Picks random item types until it finds one that is not a chest, hero, technology or tool.
        List<ItemType> types = ((ItemType[])Enum.GetValues(typeof(ItemType))).ToList();

        ItemType type = Utils.GetRandom(types);
        while (type == ItemType.Chest || type == ItemType.Hero || type == ItemType.Technology || type == ItemType.Tool)
        {
            type = Utils.GetRandom(types);
        }

        ChestContent setting = ItemManager.inst.Chests[t].contentSetting;
        switch (type)
        {
            case ItemType.Consumable:
                // Every consumable in the settings is equally likely here, because prob is not
                // consulted.
                ChestContentItem i = Utils.GetRandom(setting.consumables);
                ChestContentDetail detail = new ChestContentDetail();
                detail.itemId = i.itemId;
                detail.count = i.num.GetRandomValue();
                return detail;
            case ItemType.Turret:
                // Rarity uses the same weights as the main roll; this card is not added to
                // _newTurrets.
                return new ChestContentDetail {itemId = ItemManager.GetRandomTurret(GetTurretRarity(setting.turrets)).id, count = 1};
        }

        return null;
    }

    /// <summary>
    /// Weighted pick over content.turretsWeights. With weights Common 70, Rare 25 and Epic 5 the
    /// total is 100, and a draw of 80 misses Common's band (0,70] and lands in Rare's (70,95].
    /// </summary>
    TurretRarity GetTurretRarity(ChestTurretContent content)
    {
        float totalWeight = 0;
        foreach (ChestTurretRarityWeights trw in content.turretsWeights)
        {
            totalWeight += trw.weights;
        }

        // The float Range includes both ends, so the draw can equal totalWeight, which still falls
        // in the last band.
        float random = UnityEngine.Random.Range(0, totalWeight);
        float last = 0f;
        foreach (ChestTurretRarityWeights trw in content.turretsWeights)
        {
            if (random > last && random <= last + trw.weights)
            {
                return trw.type;
            }

            last += trw.weights;
        }

        // Reached only when no band matches: all weights are zero, the list is empty, or the draw
        // is exactly 0, which the strict lower bound leaves out.
        return TurretRarity.Common;
    }

    void AddTurretContentToList(TurretRarity rarity, List<ChestContentDetail> list)
    {
        TurretItem turret = ItemManager.GetRandomTurret(rarity);
        // Repeats of one turret merge into one entry: drawing the same turret three times yields a
        // single entry with count 3.
        ChestContentDetail detail = list.Find((x) => x.itemId == turret.id);
        if (detail == null)
        {
            detail = new ChestContentDetail
            {
                itemId = turret.id,
                count = 1
            };
            list.Add(detail);
            // A locked turret is recorded only on its first occurrence in the list, so it is
            // announced once.
            if (!turret.Unlocked)
            {
                _newTurrets.Add(turret.id);
            }
        }
        else
        {
            detail.count++;
        }
    }

    /// <summary>
    /// Call this after CalculateChestContent; it stops any walk still running and starts again from
    /// the first recorded id.
    /// </summary>
    public void CheckUnlockNewTurret()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }

        // With no new turrets no coroutine starts, but any earlier one has already been stopped.
        if (_newTurrets.Count > 0)
        {
            _showNewTurretIndex = 0;
            _coroutine = StartCoroutine(DoUnlockNewTurretRoutine());
        }
    }

    private System.Collections.IEnumerator DoUnlockNewTurretRoutine()
    {
        // WaitForSeconds counts scaled time, so this delay does not elapse while Time.timeScale is
        // 0.
        yield return new WaitForSeconds(1);
        // The step rereads _showNewTurretIndex, so the walk continues from wherever NextNewTurret
        // left it and ends once the index reaches the count.
        for (int index = _showNewTurretIndex; index < _newTurrets.Count; index = _showNewTurretIndex)
        {
            DialogManager.share.ShowUnlockNewTurretPanel(_newTurrets[index]);
            // Waits until NextNewTurret changes the index; if it is never called, the coroutine
            // stays here.
            yield return new WaitUntil(() => index != _showNewTurretIndex);
        }

        yield return 0;
    }

    public void NextNewTurret()
    {
        _showNewTurretIndex++;
    }
}

/// <summary>
/// One line of chest loot: an item id and how many of it.
/// </summary>
public class ChestContentDetail
{
    public string itemId;
    public int count;
}
