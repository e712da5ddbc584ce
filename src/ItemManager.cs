/*
 * Central registry of item definitions, filled in the inspector as one dictionary per category and
 * reached through static members once Awake stores the instance in inst. The currency shortcuts
 * such as Gems read and write the matching ConsumableItem.Amount, so they end up in PlayerPrefs;
 * they need inst to be set and the key to be present in Consumables. Turret lookups scan the
 * per-type lists. SelectedTurrets stores the chosen turret for each TurretType in PlayerPrefs and
 * raises SelectTurretEvent when the choice changes.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using System;

public class ItemManager : SerializedMonoBehaviour
{
    public static ItemManager inst;
    public static SelectedTurrets selectedTurrets = new SelectedTurrets();
    public static int Gems { get => inst.Consumables[ConsumableItemType.Gem].Amount; set => inst.Consumables[ConsumableItemType.Gem].Amount = value; }
    public static int Units { get => inst.Consumables[ConsumableItemType.Unit].Amount; set => inst.Consumables[ConsumableItemType.Unit].Amount = value; }
    public static int Coins { get => inst.Consumables[ConsumableItemType.Coin].Amount; set => inst.Consumables[ConsumableItemType.Coin].Amount = value; }
    public static int TechFragments { get => inst.Consumables[ConsumableItemType.TechFragment].Amount; set => inst.Consumables[ConsumableItemType.TechFragment].Amount = value; }

    public static ToolItem Builder => inst.Tools[ToolItemType.Builder];
    public static ToolItem Location => inst.Tools[ToolItemType.Location];

    private void Awake()
    {
        // Every static accessor goes through inst, so a call made before this runs dereferences
        // null.
        inst = this;
    }

    /// <summary>
    /// 根据ID获取炮塔对象。
    /// </summary>
    /// <param name="id">The identifier.炮塔ID</param>
    public static TurretItem GetTurretItem(string id)
    {
        // Returns the first match in dictionary enumeration order, or null when no list holds the
        // id.
        TurretItem item = null;
        foreach (var kvp in inst.Turrets)
        {
            item = kvp.Value.Find(x => x.id == id);
            if (item) return item;
        }

        return item;
    }

    /// <summary>
    /// 根据炮塔类型和稀有度获取炮塔。
    /// </summary>
    /// <returns>The turret item.</returns>
    /// <param name="t">炮塔类型</param>
    /// <param name="rarity">炮塔稀有度</param>
    public static TurretItem GetTurretItem(TurretType t,TurretRarity rarity)
    {
        // The Dictionary indexer throws KeyNotFoundException when t has no entry; Find returns
        // null when that type has no turret of that rarity.
        return inst.Turrets[t].Find(x => x.rarity == rarity);
    }

    public static List<TurretItem> GetTurretsWithRarity(TurretRarity rarity)
    {
        List<TurretItem> list = new List<TurretItem>();
        foreach (var kvp in inst.Turrets)
        {
            // Takes only the first turret of that rarity in each type, so the result has at most
            // one turret per TurretType.
            var find = kvp.Value.Find(x => x.rarity == rarity);
            if (find) list.Add(find);
        }

        return list;
    }

    /// <summary>
    /// 获取特定稀有度的随机一个炮塔。这个方法会遍历所有的炮塔分类，每个分类中挑选一个和目标同稀有度的。
    /// </summary>
    /// <returns>The random turret.</returns>
    /// <param name="rarity">Rarity.</param>
    public static TurretItem GetRandomTurret(TurretRarity rarity)
    {
        return Utils.GetRandom(GetTurretsWithRarity(rarity));
    }

    /// <summary>
    /// Searches consumables, then tools, then turrets; chests and heroes are not searched, so their
    /// ids give null.
    /// </summary>
    public static GameItem GetItem(string id)
    {
        foreach (var kvp in inst.Consumables)
        {
            if (kvp.Value.id == id) return kvp.Value;
        }
        foreach (var kvp in inst.Tools)
        {
            if (kvp.Value.id == id) return kvp.Value;
        }
        foreach (var kvp in inst.Turrets)
        {
            foreach (var b in kvp.Value)
            {
                if (b.id == id) return b;
            }
        }

        return null;
    }

    [TabGroup("Consumables")]
    [HideLabel]
    public Dictionary<ConsumableItemType, ConsumableItem> Consumables = new Dictionary<ConsumableItemType, ConsumableItem>();
    [TabGroup("Tools")]
    public Dictionary<ToolItemType, ToolItem> Tools = new Dictionary<ToolItemType, ToolItem>();
    [TabGroup("Chests")]
    public Dictionary<ChestType, ChestItem> Chests = new Dictionary<ChestType, ChestItem>();
    [TabGroup("Turrets")]
    public Dictionary<TurretType, List<TurretItem>> Turrets = new Dictionary<TurretType, List<TurretItem>>();
    [TabGroup("Heroes")]
    public Dictionary<HeroType, HeroItem> Heroes = new Dictionary<HeroType, HeroItem>();
}

public class SelectedTurrets
{
    /// <summary>
    /// Starts as an empty delegate so Invoke works when there are no subscribers.
    /// </summary>
    public static Action<TurretType> SelectTurretEvent = delegate (TurretType a) { };

    public TurretItem this[TurretType t]
    {
        get
        {
            // With no saved choice, the first turret whose rarity is the enum's zero value is
            // returned; if none has it, control falls through to the stored-id lookup below.
            if (!PlayerPrefs.HasKey(t.ToString()))
                foreach (var a in ItemManager.inst.Turrets[t])
                {
                    if (a.rarity == 0) return a;
                }

            return ItemManager.inst.Turrets[t].Find(x => x.id == PlayerPrefs.GetString(t.ToString()));
        }
        set
        {
            // The key is the TurretType name, so each type keeps one selection; listeners receive
            // the type, not the turret.
            PlayerPrefs.SetString(t.ToString(), value.id);
            SelectTurretEvent.Invoke(t);
        }
    }
}
