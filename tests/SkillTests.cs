/*
 * Tests the skill system end to end in play mode. Each test starts a round with Round, which gives
 * the ball and basket players. It then drives the game through player input or SkillDisplay and
 * advances simulated seconds with Engine.Run or single frames with Engine.Frame. Results are
 * checked on transforms, rigidbodies, camera settings, UI text and the Printed log.
 */
using System.Linq;
using Cinemachine;
using UnityEngine;
using Xunit;

public class SkillTests : GameTest
{
    /// <summary>
    /// Returns SkillDisplay's verdict on whether the skill fired, so a false result means the use
    /// was refused.
    /// </summary>
    private static bool Use(SkillType _skill, PlayerType _player) => SkillDisplay.Instance.UseSkill(_skill, _player);

    /// <summary>
    /// Reads the Perlin noise amplitude on a virtual camera, which is how the tests measure camera
    /// shake.
    /// </summary>
    private static float Noise(CinemachineVirtualCamera _camera) => _camera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain;

    [Fact]
    public void StaminaRefillsUpToItsMaximum()
    {
        var (ball, _) = Round();
        // The test expects 5 stamina per simulated second, so one second takes 90 to 95.
        ball.stamina = 90;
        Engine.Run(1);
        Assert.Equal(95, ball.stamina, 0.1f);
        // Two more seconds would add 10 to 95, so matching maxStamina shows the refill stops at
        // the cap.
        Engine.Run(2);
        Assert.Equal(ball.maxStamina, ball.stamina);
    }

    [Fact]
    public void ButtonIsAvailableFromItsCostThenCoolsDownToReady()
    {
        var (ball, _) = Round();
        SkillBtnDisplay freeze = SkillDisplay.Instance.ballSkillList[0];
        // Stopping the refill keeps stamina exactly where each line sets it, so the cost boundary
        // is tested precisely.
        ball.staminaIncreaseAmount = 0;
        ball.stamina = freeze.skill.cost - 1;
        Engine.Frame();
        Assert.False(Use(SkillType.FreezeTheBasket, PlayerType.ball));
        ball.stamina = freeze.skill.cost;
        Engine.Frame();
        // The skill is fired through the player's input handler rather than Use. Stamina equal to
        // the cost should then drain to 0.
        ball.controller._input.OnSkill(0);
        Assert.True(freeze.isLocked);
        Assert.Equal(0, ball.stamina);
        // Stamina is made plentiful so that only the cooldown can block the next use.
        ball.stamina = 100;
        // At 0.1 s before the cooldown ends the label still reads "0" and the use is refused.
        // Crossing the end clears the label and logs the ready trigger.
        Engine.Run(freeze.skill.cooldown - 0.1f);
        Assert.Equal("0", freeze.cooldownTxt.text);
        Assert.False(Use(SkillType.FreezeTheBasket, PlayerType.ball));
        Engine.Run(0.2f);
        Assert.Equal("", freeze.cooldownTxt.text);
        Assert.Contains("SkillButton(Clone): trigger ready", Printed);
        Assert.True(Use(SkillType.FreezeTheBasket, PlayerType.ball));
    }

    [Fact]
    public void FreezeHoldsTheBasketForItsUsageTime()
    {
        var (ball, basket) = Round();
        basket.controller._input.Move = new Vector2(1, 0);
        ball.controller._input.OnSkill(0);
        Vector3 frozenAt = basket.transform.position;
        // The basket is pushed right the whole time. It stays put at 2.9 s but has moved by 3.4 s.
        Engine.Run(2.9f);
        Assert.Equal(frozenAt, basket.transform.position);
        Engine.Run(0.5f);
        Assert.True(basket.transform.position.x > frozenAt.x);
    }

    [Fact]
    public void ShadowClonesGoWhenTheirTimeEnds()
    {
        var (_, basket) = Round();
        basket.controller._input.OnSkill(0);
        var clones = Engine.objects.Where(o => o.name == "BasketClone(Clone)").ToList();
        Assert.Equal(5, clones.Count);
        Assert.False(basket.staminaSlider.gameObject.activeSelf);
        // After 3.1 s all five clones should be destroyed and the stamina slider shown again.
        Engine.Run(3.1f);
        Assert.All(clones, c => Assert.True(c.destroyed));
        Assert.True(basket.staminaSlider.gameObject.activeSelf);
    }

    [Fact]
    public void BallLandingInAShadowCloneDestroysItWithParticles()
    {
        var (ball, basket) = Round();
        basket.controller._input.OnSkill(0);
        GameObject clone = Engine.objects.First(o => o.name == "BasketClone(Clone)");
        // The clone is detached, stopped and placed 1.2 units under a falling ball, so the contact
        // happens at a known spot.
        clone.transform.SetParent(null);
        clone.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        clone.transform.position = new Vector3(10, 0);
        ball.transform.position = new Vector3(10, 1.2f);
        ball.rb.velocity = new Vector2(0, -1);
        Engine.Run(0.5f);
        Assert.True(clone.destroyed);
        Assert.Contains("BasketCloneParticle(Clone): particles", Printed);
        // Landing in a clone must not count as a score.
        Assert.Equal(0, ScoreboardManager.Instance.ballScore);
    }

    [Fact]
    public void AshamedShakesAndPlaysTheBasketsParticles()
    {
        var (_, basket) = Round();
        basket.controller._input.OnSkill(1);
        Assert.Equal(1, Noise(CameraManager.Instance.mainCamera));
        Assert.Contains("plays ashamedSFX", Printed);
        Assert.Contains("Basket(Clone): particles", Printed);
    }

    [Fact]
    public void ForcePushPushesTheBallAwayFromTheBasket()
    {
        var (ball, basket) = Round();
        // The ball starts 3 units left of the basket, so being pushed away means negative x
        // velocity and no vertical velocity.
        ball.transform.position = basket.transform.position + new Vector3(-3, 0);
        basket.controller._input.OnSkill(2);
        float first = ball.rb.velocity.x;
        Assert.True(first < 0);
        Assert.Equal(0, ball.rb.velocity.y, 0.001f);
        // Speed keeps growing for a while, then stays the same between 1.1 s and 1.6 s.
        Engine.Run(0.5f);
        Assert.True(ball.rb.velocity.x < first);
        Engine.Run(0.6f);
        float pushed = ball.rb.velocity.x;
        Engine.Run(0.5f);
        Assert.Equal(pushed, ball.rb.velocity.x);
    }

    [Fact]
    public void ParabolicCilobarapLaunchesTheBallUpTowardTheBasket()
    {
        var (ball, basket) = Round();
        // The basket sits 5 right and 5 below the ball, yet the launch must still go upward.
        basket.transform.position = ball.transform.position + new Vector3(5, -5);
        ball.controller._input.OnSkill(1);
        Assert.True(ball.rb.velocity.x > 0);
        Assert.True(ball.rb.velocity.y > 0);
    }

    [Fact]
    public void ScoringSwitchesToTheScorersCameraAndShakesIt()
    {
        var (ball, basket) = Round();
        var cameras = CameraManager.Instance;
        ScoreboardManager.Instance.Break(PlayerType.ball);
        // The scorer's focus camera takes priority 20 over the other cameras at 10. Its shake
        // fades from about half strength at 1 s to zero by 2.1 s.
        Assert.Equal(20, ball.focusCam.Priority);
        Assert.All(new[] { cameras.startCamera, cameras.mainCamera, basket.focusCam }, c => Assert.Equal(10, c.Priority));
        Assert.Equal(0, Noise(cameras.mainCamera));
        Engine.Run(1);
        Assert.InRange(Noise(ball.focusCam), 0.4f, 0.6f);
        Engine.Run(1.1f);
        Assert.Equal(0, Noise(ball.focusCam));
    }
}
