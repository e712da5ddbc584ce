/*
 * Adds a consumable kind to GameItem; the stored amount still comes from the base class's
 * PlayerPrefs-backed Amount.
 */
using System;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Random = UnityEngine.Random;

public class ConsumableItem : GameItem
{
    [VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP)]
    public ConsumableItemType type;
}
