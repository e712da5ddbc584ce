/*
 * Keeps a turret's property values as a list that can be read by position or by property type;
 * lookups by type scan the list and use the first entry of that type.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class TurretPropertyList
{
    [HideInInspector]
    public int lv = 1;
    
    public TurretPropertyValue this[int index]
    {
        get { return _properties[index]; }
        set { _properties[index] = value; }
    }
    
    public int Count => _properties.Count;

    /// <summary>
    /// Reading a type not in the list returns a new value of 0 with a maximum of 100 that is not
    /// stored, so changes to it are lost. Writing stores the given object over the first match, or
    /// appends a copy of its type, value and maxValue.
    /// </summary>
    public TurretPropertyValue this[TurretPropertyType type]
    {
        get
        {
            for (int i = 0; i < _properties.Count; i++)
            {
                if (_properties[i].type == type)
                {
                    return _properties[i];
                }
            }
            
            return new TurretPropertyValue(type);
        }
        set
        {
            for (int i = 0; i < _properties.Count; i++)
            {
                if (_properties[i].type == type)
                {
                    _properties[i] = value;
                    return;
                }
            }
            
            _properties.Add(new TurretPropertyValue(value));
        }
    }
    
    [ValueDropdown("CustomAddStatsButton", IsUniqueList = true, DrawDropdownForListElements = false, DropdownTitle = "Modify Properties")] 
    [ListDrawerSettings(DraggableItems = false, Expanded = false)]
    public List<TurretPropertyValue> _properties = new List<TurretPropertyValue>();
    
    public bool ContainType(TurretPropertyType t)
    {
        foreach (var p in _properties)
        {
            if (p.type == t)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Unlike the type indexer, this returns null when no entry has the type.
    /// </summary>
    public TurretPropertyValue Find(TurretPropertyType t)
    {
        return _properties.Find(x => x.type == t);
    }
    
    public void Remove(int index)
    {
        _properties.RemoveAt(index);
    }
}
