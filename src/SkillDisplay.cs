/*
 * Builds the skill buttons for both players and routes requests to them. DisplaySkills destroys
 * any existing buttons. It then spawns one button per skill for the ball player under
 * ballSkillPoint, and one per skill for the basket player under basketSkillPoint. Each button goes
 * into its side's list and into the combined skillList. UseSkill searches the combined list for a
 * matching, affordable and unlocked button of the requesting player, and reports whether one
 * fired. UpdateSkillPoint passes a player's stamina to that player's buttons.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;

public class SkillDisplay : MonoBehaviour
{
    public Transform ballSkillPoint, basketSkillPoint;

    public List<SkillBtnDisplay> skillList;
    public List<SkillBtnDisplay> ballSkillList;
    public List<SkillBtnDisplay> basketSkillList;

    public static SkillDisplay Instance
    {
        get; private set;
    }

    private void Awake()
    {
        Instance = this;
    }

    public async void DisplaySkills()
    {
        // The side lists hold the same buttons as skillList, so walking skillList destroys every
        // old button before all three lists are cleared.
        foreach (var _skill in skillList)
        {
            Destroy(_skill.gameObject);
        }

        skillList.Clear();
        ballSkillList.Clear();
        basketSkillList.Clear();
        

        foreach (var _skill in GameplayManager.Instance.ball.skills)
        {
            var _newSkill = Instantiate(AssetLibrary.Instance.skillObj, ballSkillPoint).GetComponent<SkillBtnDisplay>();
            ballSkillList.Add(_newSkill);
            skillList.Add(_newSkill);
            // playerDisplay must be set before DisplayInputBtn, which reads its stamina.
            _newSkill.playerDisplay = GameplayManager.Instance.ball;
            _newSkill.DisplayInputBtn(_skill);
        }

        foreach (var _skill in GameplayManager.Instance.basket.skills)
        {
            var _newSkill = Instantiate(AssetLibrary.Instance.skillObj, basketSkillPoint).GetComponent<SkillBtnDisplay>();
            basketSkillList.Add(_newSkill);
            skillList.Add(_newSkill);
            _newSkill.playerDisplay = GameplayManager.Instance.basket;
            _newSkill.DisplayInputBtn(_skill);
        }

        await UniTask.Yield();
    }

    public bool UseSkill(SkillType _skillType, PlayerType _playerType)
    {
        bool _check = false;
        foreach (var _skill in skillList)
        {
            // A button fires only if the skill type and player type both match and it is available
            // and unlocked. If several buttons match, every one fires.
            if(_skill.skill.skillType == _skillType && _skill.isAvailable == true && _skill.isLocked == false && _skill.skill.playerType == _playerType)
            {
                _check = true;
                // The effect is started without awaiting, so it runs on after this method returns.
                _skill.UseSkill();
            }
        }
        // False means nothing fired, for example during a cooldown or when stamina is short.
        return _check;
    }
    
    public async void UpdateSkillPoint(PlayerDisplay _player)
    {
        // Any other player type updates no buttons.
        switch (_player.type)
        {
            case PlayerType.ball:
                foreach (var _skill in ballSkillList)
                {
                    _skill.UpdatePoint(_player.stamina);
                }
                break;
            case PlayerType.basket:
                foreach (var _skill in basketSkillList)
                {
                    _skill.UpdatePoint(_player.stamina);
                }
                break;
        }

        await UniTask.Yield();
    }

    public async void UpdateBasketSkillPoint(float _skillPoint)
    {
        await UniTask.Yield();
    }
}
