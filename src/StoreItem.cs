/*
 * Holds editor-authored data for store entries. Each entry carries a price, display content,
 * bought and selected flags and a skill set. Serializable helper classes group a play mode choice,
 * and a skill's icon, input, point cost and type.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using TMPro;
using System;

[CreateAssetMenu(fileName = "StoreItem", menuName = "ScriptableObjects/StoreItem")]
public class CMS_StoreItem : ScriptableObject
{
    public storeItemType itemType;
    public string itemName;
    public string itemDescription;
    public int itemPrice;
    public Sprite itemSprite;
    public bool itemBought;
    public bool itemSelected;
    public bool isGlobal;
    public SkillSet skillSet;
}


[Serializable]
public class PlayModeSet
{
    public PlayModeType type;
}


[Serializable]
public class SkillSet
{
    public Sprite icon;
    public CMS_InputNavigation input;
    public int usagePoint;
    public SkillType type;
}
