/*
 * Base component for every item kind. It holds the shared inspector fields (icon, type, id,
 * display name, prefab, default amount and description), laid out in Odin's left/right split
 * groups that subclasses reuse by name. Amount is persisted in PlayerPrefs under "Amount_" plus id
 * and falls back to defaultAmount until first written, so two items sharing an id share one stored
 * amount.
 */
using System;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Random = UnityEngine.Random;

public class GameItem : MonoBehaviour
{
    protected const string LEFT_VERTICAL_GROUP = "Split/Left";
    protected const string RIGHT_VERTICAL_GROUP = "Split/Right";
    /// <summary>
    /// Nests a split inside the General Settings box, so the icon preview sits beside the general
    /// fields.
    /// </summary>
    protected const string GENERAL_SETTINGS_VERTICAL_GROUP = "Split/Left/General Settings/Split/Right";


    [HideLabel]
    [PreviewField(70)]
    [HorizontalGroup("Split", 0.5f, LabelWidth = 130)]
    [VerticalGroup(LEFT_VERTICAL_GROUP)]
    [HorizontalGroup(GENERAL_SETTINGS_VERTICAL_GROUP + "/Split", 70, LabelWidth = 67)]
    public Sprite icon;

    [BoxGroup(LEFT_VERTICAL_GROUP + "/General Settings")]
    [VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP)]
    [LabelText("物品类型")]
    public ItemType itemType;

    [BoxGroup(LEFT_VERTICAL_GROUP + "/General Settings")]
    [VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP)]
    public string id;

    [VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP)]
    [LabelText("展示名称")]
    public string displayName;

    [VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP)]
    [AssetsOnly]
    [LabelText("预制体")]
    public GameObject prefab;

    [VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP)]
    [LabelText("初始数量")]
    public int defaultAmount;

    [VerticalGroup(RIGHT_VERTICAL_GROUP)]
    [BoxGroup("Split/Right/Description")]
    [TextArea(3, 3)]
    [HideLabel]
    public string description;

    [ShowInInspector]
    [PropertyOrder(int.MaxValue)]
    [VerticalGroup(LEFT_VERTICAL_GROUP)]
    [LabelText("物品数量")]
    [LabelWidth(55)]
    public virtual int Amount
    {
        get => PlayerPrefs.GetInt("Amount_" + id, defaultAmount);
        // A negative value is stored as 0.
        set => PlayerPrefs.SetInt("Amount_" + id, value < 0 ? 0 : value);
    }

    [OnInspectorGUI]
    protected void OnInspectorGUI()
    {
        // Keeps the GameObject's name matched to displayName whenever the inspector draws this
        // item.
        name = displayName;
    }
}
