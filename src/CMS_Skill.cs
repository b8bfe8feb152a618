/*
 * Defines an editor-made asset describing one skill: its type, its owning player side, its icons,
 * costs and timings, and an optional sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using TMPro;

[CreateAssetMenu(fileName = "Skill", menuName = "ScriptableObjects/Skill")]
public class CMS_Skill : ScriptableObject
{
    public string skillName;
    public SkillType skillType;
    public PlayerType playerType;
    public Sprite skillIcon;
    public Sprite skillInputIcon;
    public int cost;
    public int cooldown;
    /// <summary>
    /// SkillBtnDisplay.UseSkill reads this as milliseconds.
    /// </summary>
    public int usageTime;
    public CMS_SFX skillSFX;
}
