/*
 * One player, either ball or basket. In Start it adds its focus camera to CameraManager and
 * registers with GameplayManager according to type. It then copies the matching stats from
 * AssetLibrary, sets up the controller and input, and joins the player list. Every frame it
 * regenerates stamina and eases the slider toward it. Each frame it also asks SkillDisplay to
 * refresh skill points for this player.
 */
using System.Collections.Generic;
using Cinemachine;
using TarodevController;
using UnityEngine;
using UnityEngine.UI;

public class PlayerDisplay : MonoBehaviour
{
    public TarodevController.PlayerController controller;
    public PlayerAnimator playerAnimator;
    public PlayerType type;
    public List<CMS_Skill> skills;
    public Slider staminaSlider;
    public BasketDisplay basketDisplay;
    public Rigidbody2D rb;
    public CinemachineVirtualCamera focusCam;

    public float stamina = 100f;   // Initialize stamina to a maximum value
    public float staminaIncreaseAmount = 5f; // Rate of stamina increase per second
    public float maxStamina = 100f; // Maximum stamina value

    private void Update()
    {
        IncreaseStaminaOverTime();
        UpdateStaminaUI();
    }

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        CameraManager.Instance.cameras.Add(focusCam);
        RegisterPlayer();
        // Start fills stamina to 100, whatever maxStamina is set to.
        stamina = 100;
    }

    private void IncreaseStaminaOverTime()
    {
        // At 5 per second, stamina goes from 0 to 100 in 20 seconds. It is then clamped to the
        // range 0 to maxStamina.
        stamina += staminaIncreaseAmount * Time.deltaTime;
        stamina = Mathf.Clamp(stamina, 0f, maxStamina);
    }

    private void UpdateStaminaUI()
    {
        // The slider closes part of the gap each frame. At 60 fps, deltaTime × 5 is about 0.083,
        // so it moves about 8% of the remaining distance.
        float newValue = Mathf.Lerp(staminaSlider.value, stamina, Time.deltaTime * 5);
        staminaSlider.value = newValue;
        SkillDisplay.Instance.UpdateSkillPoint(this);
    }

    public void RegisterPlayer()
    {
        // Any other type leaves both cameras and the GameplayManager references unset, but it
        // still gets controller setup and joins players.
        switch (type)
        {
            case PlayerType.ball:
                CameraManager.Instance.ballCamera = focusCam;
                GameplayManager.Instance.ball = this;
                DisplayBall();
                break;

            case PlayerType.basket:
                CameraManager.Instance.basketCamera = focusCam;
                GameplayManager.Instance.basket = this;
                DisplayBasket();
                break;
        }

        controller.SetupPlayer();
        controller._input.InputSetup(this);

        GameplayManager.Instance.players.Add(this);
    }

    public void DisplayBall()
    {
        controller.Stats = AssetLibrary.Instance.ballStats;
    }

    public void DisplayBasket()
    {
        controller.Stats = AssetLibrary.Instance.basketStats;
    }
}
