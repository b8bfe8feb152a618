/*
 * Drives one skill button: it shows a skill's icons, tracks whether the owner has enough stamina,
 * runs the skill's effect and counts down its cooldown. DisplayInputBtn binds the button to a
 * skill. It must run before UseSkill or UpdatePoint, because both read skill, and playerDisplay
 * must already be set. UpdatePoint receives the owner's stamina and sets the fill and isAvailable.
 * Each call also takes one frame's deltaTime off the cooldown and unlocks the button when the
 * cooldown runs out. UseSkill plays the use animation, locks the button, spends stamina and plays
 * the optional sound. It then runs one effect chosen by skillType; several effects await usageTime
 * milliseconds before undoing themselves.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkillBtnDisplay : MonoBehaviour
{
    public CMS_Skill skill;
    public Animator animator;
    public Image iconImage;
    public Image cooldownImage;
    public Image inputIconImage;
    /// <summary>
    /// True only when stamina covers the whole cost; set by UpdatePoint.
    /// </summary>
    public bool isAvailable;
    /// <summary>
    /// True from UseSkill until UpdatePoint finds the cooldown over.
    /// </summary>
    public bool isLocked;
    public TMP_Text cooldownTxt;

    /// <summary>
    /// Seconds left before the button unlocks. It only falls while UpdatePoint keeps being called.
    /// </summary>
    public float cooldownValue;

    public PlayerDisplay playerDisplay;

    public void DisplayInputBtn(CMS_Skill _skill)
    {
        skill = _skill;
        iconImage.sprite = skill.skillIcon;
        inputIconImage.sprite = skill.skillInputIcon;
        cooldownTxt.text = "";
        isAvailable = false;
        isLocked = false;

        // Sets the fill and availability at once from the owner's current stamina.
        UpdatePoint(playerDisplay.stamina);
    }

    public async UniTaskVoid UseSkill()
    {
        animator.SetTrigger("use");
        // The cooldown counts from the moment of use, alongside any effect duration.
        cooldownValue = skill.cooldown;

        isLocked = true;
        // The caller checks affordability through isAvailable, as SkillDisplay.UseSkill does.
        playerDisplay.stamina -= skill.cost;
        if (skill.skillSFX != null)
        {
            AudioManager.Instance.DisplaySFX(skill.skillSFX);
        }
        switch (skill.skillType)
        {
            case SkillType.FreezeTheBasket:
                CameraManager.Instance.ShakeCamera(1, 1f);
                GameplayManager.Instance.basket.playerAnimator._skillParticles.Play();
                // The basket's speed is saved and set to zero, then written back after usageTime
                // milliseconds. Any other change to BaseSpeed in between is overwritten by that
                // restore.
                float _basketSpeed = GameplayManager.Instance.basket.controller.Stats.BaseSpeed;
                GameplayManager.Instance.basket.controller.Stats.BaseSpeed = 0;
                await UniTask.Delay(skill.usageTime);
                GameplayManager.Instance.basket.controller.Stats.BaseSpeed = _basketSpeed;
                break;
            case SkillType.ShadowCloneJutsu:
                CameraManager.Instance.ShakeCamera(1, 1f);
                GameplayManager.Instance.basket.playerAnimator._skillParticles.Play();

                List<GameObject> clones = new List<GameObject>();

                // The basket's stamina slider is hidden while the clones are out, and shown again
                // after usageTime.
                GameplayManager.Instance.basket.staminaSlider.gameObject.SetActive(false);

                // Five clones are spawned as children of the basket, and each gets one random
                // impulse.
                for (int i = 5; i > 0; i--)
                {
                    // Integer Random.Range excludes its maximum, so the angle is -180 to 179
                    // degrees, converted to radians, and the power is 75 to 199.
                    float _randShadow = Random.Range(-180, 180) * Mathf.Deg2Rad;
                    float _randPower = Random.Range(75, 200);
                    var _clone = Instantiate(AssetLibrary.Instance.basketCloneObject, GameplayManager.Instance.basket.transform).GetComponent<Rigidbody2D>();

                    var _shadowDirection = new Vector2(Mathf.Cos(_randShadow), Mathf.Sin(_randShadow)) * _randPower;

                    _clone.AddForce(_shadowDirection, ForceMode2D.Impulse);

                    // Random.Range(0, 2) returns 0 or 1, so each clone faces right or left with
                    // even odds.
                    if(Random.Range(0, 2) == 0)
                    {
                        _clone.transform.localScale = new Vector2(1, _clone.transform.localScale.y);
                    }

                    else
                    {
                        _clone.transform.localScale = new Vector2(-1, _clone.transform.localScale.y);
                    }

                    clones.Add(_clone.gameObject);
                }

                // The real basket gets a weaker push: 20 to 49 units in a random direction of 0 to
                // 359 degrees.
                float _randMain = Random.Range(0, 360) * Mathf.Deg2Rad;
                float _randPowerOG = Random.Range(20, 50);
                var _shadowDirectionOG = new Vector2(Mathf.Cos(_randMain), Mathf.Sin(_randMain)) * _randPowerOG;

                GameplayManager.Instance.basket.rb.AddForce(_shadowDirectionOG, ForceMode2D.Impulse);

                await UniTask.Delay(skill.usageTime);

                GameplayManager.Instance.basket.staminaSlider.gameObject.SetActive(true);

                // The clones live for usageTime milliseconds and are then destroyed.
                foreach (var child in clones)
                {
                    Destroy(child);
                }

                break;

            case SkillType.Ashamed:
                // Ashamed only plays the shake and particles, then waits for usageTime.
                CameraManager.Instance.ShakeCamera(1, 1f);
                GameplayManager.Instance.basket.playerAnimator._skillParticles.Play();
                await UniTask.Delay(skill.usageTime);
                break;
            
            case SkillType.ForcePush:
                CameraManager.Instance.ShakeCamera(1, 1f);
                GameplayManager.Instance.basket.playerAnimator._skillParticles.Play();
                // Converts milliseconds to seconds for the per-frame loop; for example, 2000 gives
                // 2 seconds.
                float _forceTimer = skill.usageTime / 1000f;

                Vector3 _forceBasketPos, _forceBallPos;


                while (_forceTimer > 0)
                {
                    _forceTimer -= Time.deltaTime;

                    _forceBasketPos = GameplayManager.Instance.basket.transform.position;
                    _forceBallPos = GameplayManager.Instance.ball.transform.position;

                    // Every collider within radius 20 of the basket is tested, but only bodies
                    // tagged Ball are pushed.
                    var hits = Physics2D.OverlapCircleAll(_forceBasketPos, 20);

                    foreach (var hit in hits)
                    {
                        Rigidbody2D rb = hit.GetComponent<Rigidbody2D>();
                        if (rb != null)
                        {
                            if (rb.tag == "Ball")
                            {
                                // The direction runs from the basket toward the ball, so the ball
                                // is pushed away from the basket. Each frame adds an impulse of
                                // 1/13 of a unit vector, so the total push grows with the number
                                // of frames in the window.
                                Vector2 dir = (_forceBallPos - _forceBasketPos).normalized;
                                rb.AddForce(dir / 13f, ForceMode2D.Impulse);
                            }
                        }
                    }

                    // One push a frame, for usageTime milliseconds.
                    await UniTask.Yield();
                }

                break;

            case SkillType.ParabolicCilobarap:

                #region Calculations with Adjustments
                CameraManager.Instance.ShakeCamera(1, 1f);
                GameplayManager.Instance.ball.playerAnimator._skillParticles.Play();

                Vector3 _basketPosition = GameplayManager.Instance.basket.basketDisplay.transform.position;
                Vector3 _ballPosition = GameplayManager.Instance.ball.transform.position;

                Vector3 _toTarget = _basketPosition - _ballPosition;
                float _maxDistance = _toTarget.magnitude;
                _toTarget.Normalize();



                // With a 45-degree launch, sin 2θ equals 1, so the range formula v = sqrt(d·g /
                // sin 2θ) reduces to sqrt(d·g).
                float _angleRad = 45 * Mathf.Deg2Rad ;

                // The result is scaled by 4. For example, d = 10 and g = 9.81 give about 9.9,
                // times 4 ≈ 39.6.
                float _velocity = Mathf.Sqrt(_maxDistance * Physics.gravity.magnitude / Mathf.Sin(2 * _angleRad)) * 4;

                // The horizontal part keeps the target direction scaled by cos 45°, about 0.707.
                // For example, 39.6 gives about 28.0.
                Vector3 _velocityVector = _toTarget * _velocity * Mathf.Cos(_angleRad);
                float _upwardSpeed = _velocity * Mathf.Sin(_angleRad);

               

                // The y of the direction is replaced by the upward speed, v·sin 45°, so the height
                // difference to the basket is dropped.
                Vector3 _finalVelocity = new Vector3(_velocityVector.x, _upwardSpeed, _velocityVector.z);

                // Assigning the velocity replaces whatever motion the ball had.
                GameplayManager.Instance.ball.rb.velocity = _finalVelocity;

                #endregion

                break;
        }
        await UniTask.Yield();
    }

    public async void UpdatePoint(float _skillPoint)
    {
        // Image clamps fillAmount to 0–1. Stamina 5 with cost 10 gives 0.5, so the skill is not
        // available. Stamina 12 gives 1.2, clamped to 1, so it is available.
        cooldownImage.fillAmount = _skillPoint / skill.cost;

        if(cooldownImage.fillAmount == 1)
        {
            isAvailable = true;
        }
        else
        {
            isAvailable = false;
        }

        // Each call takes one frame's deltaTime off the cooldown, so it runs in real time only if
        // the caller calls every frame.
        if (cooldownValue > 0)
        {
            cooldownValue -= Time.deltaTime;
            // Shows whole seconds left, truncated.
            cooldownTxt.text = ((int)cooldownValue).ToString();
        }
        else
        {
            // The ready trigger fires once, on the first call that finds the cooldown over while
            // the button is still locked.
            if (isLocked == true)
            {
                isLocked = false;
                cooldownTxt.text = "";
                animator.SetTrigger("ready");
            }
        }

       

        await UniTask.Yield();
    }
}
