/*
 * Tests that follow a match from the joins through scoring to the finish. They either feed typed
 * commands to Program.Main or call GameplayManager and ScoreboardManager directly, moving
 * simulated time on between checks. Results are read from score counters, GameState values and
 * printed lines. Checks on each side of a moment fix when a state change happens.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests : GameTest
{
    [Fact]
    public void TypedCommandsStartThePlayAndScore()
    {
        // The script waits for Gameplay, joins two players, moves player 1 along (0, -1) for two
        // seconds, stops, and then waits 40 s.
        Console.SetIn(new StringReader("wait 6\njoin\njoin\nwait 2\nmove 1 0 -1\nwait 2\nmove 1 0 0\nwait 40\n"));
        Program.Main();
        int at = 0;
        foreach (string line in new[] { "Intro: trigger intro", "LoadingPanel: trigger in", "scene Gameplay", "LoadingPanel: trigger out",
            "Player1Panel: trigger FadeIn", "Player2Panel: trigger FadeIn", "HUD: trigger open", "Timer: \"29\"", "plays idleMusic",
            "plays startRoundSFX", "BallScore: \"1\"", "HUD: trigger close", "HUD: trigger open", "BasketScore: \"1\"" })
        {
            // Each search starts where the previous line was found, so the lines must appear in
            // this order: the ball scores first, the HUD closes and reopens, and the basket scores
            // later.
            at = Printed.IndexOf(line, at);
            Assert.True(at >= 0, line);
        }
    }

    [Fact]
    public void FirstJoinIsTheBallSecondTheBasketAndGameplayFollows()
    {
        Gameplay();
        PlayerDisplay ball = Join(), basket = Join();
        // A third join gives null, so only two players can join.
        Assert.Null(Join());
        // Player select ends between 1.4 s and 1.6 s after the joins.
        Engine.Run(1.4f);
        Assert.Equal(GameState.playerSelect, GameplayManager.Instance.currentState);
        Engine.Run(0.2f);
        Assert.Equal(GameState.gameplay, GameplayManager.Instance.currentState);
        Assert.Equal((PlayerType.ball, PlayerType.basket), (ball.type, basket.type));
        Assert.Same(ball, GameplayManager.Instance.ball);
        Assert.Same(basket, GameplayManager.Instance.basket);
    }

    [Fact]
    public void RoundHasMapSkillButtonsAndTimer()
    {
        Round();
        var game = GameplayManager.Instance;
        GameObject firstMap = game.mapObject;
        // Running DisplayRound again destroys the old map and puts a new one under mapPoint.
        game.DisplayRound();
        Assert.True(firstMap.destroyed);
        Assert.Same(game.mapPoint, game.mapObject.transform.parent);
        // The skill lists are compared in order: two ball skills and three basket skills make up
        // the five in skillList.
        Assert.Equal(new[] { SkillType.FreezeTheBasket, SkillType.ParabolicCilobarap }, SkillDisplay.Instance.ballSkillList.Select(s => s.skill.skillType));
        Assert.Equal(new[] { SkillType.ShadowCloneJutsu, SkillType.Ashamed, SkillType.ForcePush }, SkillDisplay.Instance.basketSkillList.Select(s => s.skill.skillType));
        Assert.Equal(5, SkillDisplay.Instance.skillList.Count);
        Assert.Equal(30, ScoreboardManager.Instance.currentTime);
        Assert.True(ScoreboardManager.Instance.isTimerOn);
        Assert.Equal(20, CameraManager.Instance.mainCamera.Priority);
    }
}

public class ScoringTests : GameTest
{
    [Fact]
    public void BallScoresDroppingIntoTheBasketNotRisingThroughIt()
    {
        var (ball, basket) = Round();
        // Placed 2 units under the basket, the ball rises through it for a second and scores
        // nothing; falling back at -5, it scores within half a second.
        ball.transform.position = basket.basketDisplay.transform.position + new Vector3(0, -2);
        ball.rb.velocity = new Vector2(0, 5);
        Engine.Run(1);
        Assert.Equal(0, ScoreboardManager.Instance.ballScore);
        ball.rb.velocity = new Vector2(0, -5);
        Engine.Run(0.5f);
        Assert.Equal((1, 0), (ScoreboardManager.Instance.ballScore, ScoreboardManager.Instance.basketScore));
        Assert.Equal(GameState._break, GameplayManager.Instance.currentState);
        // Play resumes between 3.1 s and 3.3 s after that check.
        Engine.Run(3.1f);
        Assert.Equal(GameState._break, GameplayManager.Instance.currentState);
        Engine.Run(0.2f);
        Assert.Equal(GameState.gameplay, GameplayManager.Instance.currentState);
    }

    [Fact]
    public void BasketScoresWhenTheTimerRunsOut()
    {
        Round();
        // With the round half a second in, the 30 s timer runs out between 29.4 s and 29.6 s
        // later, and the basket scores.
        Engine.Run(29.4f);
        Assert.Equal(0, ScoreboardManager.Instance.basketScore);
        Engine.Run(0.2f);
        Assert.Equal((0, 1), (ScoreboardManager.Instance.ballScore, ScoreboardManager.Instance.basketScore));
        Assert.Equal(GameState._break, GameplayManager.Instance.currentState);
    }

    /// <summary>
    /// Each call gives one point, then waits 3.5 s, past the break, so play has resumed before the
    /// next point.
    /// </summary>
    private static void Score(PlayerType _who)
    {
        ScoreboardManager.Instance.Break(_who);
        Engine.Run(3.5f);
    }

    [Fact]
    public void TwoAllRaisesTheGoalToFour()
    {
        Round();
        // Ball, basket, ball, basket, ball makes 3–2. The goal is four by then, where three
        // straight points finish the other test, so play goes on until the ball's fourth point
        // finishes the match.
        foreach (var who in new[] { PlayerType.ball, PlayerType.basket, PlayerType.ball, PlayerType.basket, PlayerType.ball })
        {
            Score(who);
        }
        Assert.Equal(4, ScoreboardManager.Instance.scoreGoal);
        Assert.Equal(GameState.gameplay, GameplayManager.Instance.currentState);
        ScoreboardManager.Instance.Break(PlayerType.ball);
        Assert.Equal(GameState.finish, GameplayManager.Instance.currentState);
    }

    [Theory]
    [InlineData(PlayerType.ball)]
    [InlineData(PlayerType.basket)]
    public void WinnerGetsItsOwnPanelThenGameplayReloads(PlayerType winner)
    {
        Round();
        Score(winner);
        Score(winner);
        ScoreboardManager.Instance.Break(winner);
        var game = GameplayManager.Instance;
        Assert.Equal(GameState.finish, game.currentState);
        // Only the winner's finish panel is active.
        Assert.Equal(winner == PlayerType.ball, game.ballFinishPanel.gameObject.activeSelf);
        Assert.Equal(winner == PlayerType.basket, game.basketFinishPanel.gameObject.activeSelf);
        // The reload starts between 5.8 s and 5.9 s after the finish, and two more seconds bring a
        // new GameplayManager back in player select.
        Engine.Run(5.8f);
        Assert.False(ManageScenes.Instance.isOnTransition);
        Engine.Run(0.1f);
        Assert.True(ManageScenes.Instance.isOnTransition);
        Engine.Run(2);
        Assert.NotSame(game, GameplayManager.Instance);
        Assert.Equal(GameState.playerSelect, GameplayManager.Instance.currentState);
    }
}
