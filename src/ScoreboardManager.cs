/*
 * Keeps the match score and a per-round countdown, and decides after each point whether play
 * breaks, the win goal grows or the match finishes. Update runs the countdown only while the game
 * is in the gameplay state and the timer is on. When the countdown reaches zero, the basket side
 * scores. Break is the scoring path: it refills the timer value, shakes the camera, and plays the
 * scoring side's sound, camera and crowd animation. It then adds to that side's score and
 * refreshes both labels before checking the goal. StartTimer must be called to count again,
 * because Break only refills currentTime.
 */
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;

public class ScoreboardManager : MonoBehaviour
{
    private void Awake()
    {
        Instance = this;
    }

    public TMP_Text ballScoreTxt, basketScoreTxt, timerTxt;
    /// <summary>
    /// scoreGoal can rise during a match; see Break.
    /// </summary>
    public int scoreGoal = 3, ballScore, basketScore;

    public static ScoreboardManager Instance
    {
        get; private set;
    }

    public float defaultTime = 30;
    public float currentTime;
    public bool isTimerOn;

    private void Update()
    {
        if (GameplayManager.Instance.currentState != GameState.gameplay) return;
        if (isTimerOn == false) return;
        if (currentTime > 0)
        {
            currentTime -= Time.deltaTime;
            // The cast truncates, so 0.7 seconds left shows as 0.
            timerTxt.text = ((int)currentTime).ToString();
        }
        else
        {
            // Turning the timer off first means the expiry scores once, not on every following
            // frame.
            isTimerOn = false;
            GameplayManager.Instance.basket.basketDisplay.isOn = false;
            Break(PlayerType.basket);
        }
    }

    public void StartTimer()
    {
        currentTime = defaultTime;
        isTimerOn = true;
    }

    public void Break(PlayerType _type)
    {
        // Only the value is reset; isTimerOn is left as it was.
        currentTime = defaultTime;
        CameraManager.Instance.ShakeCamera(1, 2f);
        switch (_type)
        {
            case PlayerType.ball:
                AudioManager.Instance.DisplaySFX(AssetLibrary.Instance.ballSFX);
                CameraManager.Instance.SwitchCamera(CameraManager.Instance.ballCamera);
                PeopleDisplay.Instance.DisplayAnimation(PeopleAnimationType.ballWin);
                ballScore++;
                break;
            case PlayerType.basket:
                AudioManager.Instance.DisplaySFX(AssetLibrary.Instance.basketSFX);
                CameraManager.Instance.SwitchCamera(CameraManager.Instance.basketCamera);
                PeopleDisplay.Instance.DisplayAnimation(PeopleAnimationType.basketWin);
                basketScore++;
                break;
        }

        ballScoreTxt.text = ballScore.ToString();
        basketScoreTxt.text = basketScore.ToString();

        // A tie one point below the goal raises the goal by one. For example, with goal 3,
        // reaching 2–2 makes it 4. After that, 3–2 only breaks, 3–3 raises it to 5, and 4–2 wins.
        if (ballScore == scoreGoal - 1 && basketScore == scoreGoal - 1)
        {
            scoreGoal++;
            GameplayManager.Instance.SwitchState(GameState._break);
        }
        else
        if (ballScore == scoreGoal)
        {
            GameplayManager.Instance.SwitchState(GameState.finish);
            GameplayManager.Instance.ballFinishPanel.AnimateIn(windowAnimationType.fadeIn, false);
        }
        else
        if (basketScore == scoreGoal)
        {
            GameplayManager.Instance.SwitchState(GameState.finish);
            GameplayManager.Instance.basketFinishPanel.AnimateIn(windowAnimationType.fadeIn, false);
        }
        else
        {
            // Any other score only pauses play for a break.
            GameplayManager.Instance.SwitchState(GameState._break);
        }
    }
}
