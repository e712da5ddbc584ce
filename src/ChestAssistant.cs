/*
 * Defines the inspector-edited profile of a chest type and a static table holding one profile per
 * chest type. The profile covers sprite, type, name, price and content settings, laid out with
 * Odin attributes.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
[Serializable]
public class ChestProfile
{
    [BoxGroup("General Settings"), HideLabel, PreviewField(55)]
    [HorizontalGroup("General Settings/Split", 55, LabelWidth = 70)]
    public Sprite sprite;
    [BoxGroup("General Settings"), VerticalGroup("General Settings/Split/Meta")] 
    [EnumToggleButtons]
    public ChestType type;
    [BoxGroup("General Settings"), VerticalGroup("General Settings/Split/Meta")]
    public string name;
    [BoxGroup("General Settings"), VerticalGroup("General Settings/Split/Meta")]
    public int price;
    
    [BoxGroup("宝箱内容设置"), HideLabel]
    public ChestContent contentSetting = new ChestContent();
}

public class ChestAssistant : MonoBehaviour
{
    /// <summary>
    /// Static, so every scene shares it; ChestSetting objects fill it in Awake, and the last one to
    /// wake for a type wins.
    /// </summary>
    public static Dictionary<ChestType, ChestProfile> profiles = new Dictionary<ChestType, ChestProfile>();

    void Start()
    {
    }

    void Update()
    {
    }
}
