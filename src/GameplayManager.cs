/*
 * Runs the match as a small async state machine. Start enters player select. Gameplay builds a
 * round. A break waits and then returns to gameplay. Finish waits and then reloads the gameplay
 * scene. Each state sets the music, plays crowd sounds and triggers the UI animator. The timed
 * steps use UniTask delays in scaled time, so a paused timeScale stalls them.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class GameplayManager : MonoBehaviour
{
    public GameState currentState;

    public List<PlayerDisplay> players;
    public PlayerDisplay ball;
    public PlayerDisplay basket;
    public Transform ballPoint;
    public Transform basketPoint;
    public SpriteRenderer backgroundSprite;
    public GameObject mapObject;
    public Transform mapPoint;
    public Animator UIanimator;

    public UIWindow ballFinishPanel;
    public UIWindow basketFinishPanel;

    public static GameplayManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        // The cursor is hidden for the whole gameplay scene. Nothing here shows it again.
        Cursor.visible = false;
    }

    private void Start()
    {
        backgroundSprite.sprite = AssetLibrary.Instance.allBackgrounds[Random.Range(0, AssetLibrary.Instance.allBackgrounds.Count)];
        SwitchState(GameState.playerSelect);
    }

    public void DisplayRound()
    {
        // The previous round's map is destroyed before a new random one is placed under mapPoint.
        if (mapObject != null)
        {
            Destroy(mapObject);
        }
        
        mapObject = Instantiate(AssetLibrary.Instance.allMaps[Random.Range(0, AssetLibrary.Instance.allMaps.Count)], mapPoint);
        CameraManager.Instance.SwitchCamera(CameraManager.Instance.mainCamera);
        PeopleDisplay.Instance.DisplayAnimation(PeopleAnimationType.idle);
        SkillDisplay.Instance.DisplaySkills();
        ScoreboardManager.Instance.StartTimer();
        // Re-arms the basket trigger, so one break can be scored in the new round.
        basket.basketDisplay.isOn = true;
        UIanimator.SetTrigger("open");
        // Both players go back to their spawn points after the round UI has been set up.
        ball.transform.position = ballPoint.position;
        basket.transform.position = basketPoint.position;
    }

    public async UniTaskVoid SwitchState(GameState _state)
    {
        currentState = _state;
        switch (currentState)
        {
            case GameState.playerSelect:
                PlayerSelectionManager.Instance.StartPlayerSelection();
                AudioManager.Instance.DisplayMusic(AssetLibrary.Instance.playerSelectMusic);
                break;
            case GameState.gameplay:
                AudioManager.Instance.DisplayMusic(AssetLibrary.Instance.idleMusic);
                AudioManager.Instance.DisplaySFX(AssetLibrary.Instance.peopleScreamBreak);
                DisplayRound();
                // The start sound plays 850 ms after the round is built.
                await UniTask.Delay(850,false, PlayerLoopTiming.Update);
                AudioManager.Instance.DisplaySFX(AssetLibrary.Instance.startRoundSFX);
                break;
            case GameState._break:
                UIanimator.SetTrigger("close");
                AudioManager.Instance.DisplayMusic(AssetLibrary.Instance.breakMusic);
                AudioManager.Instance.DisplaySFX(AssetLibrary.Instance.peopleScreamBreak);
                // The break lasts 850 + 2500 = 3350 ms. Then it re-enters gameplay, which builds a
                // fresh round.
                await UniTask.Delay(850, false, PlayerLoopTiming.Update);
                AudioManager.Instance.DisplaySFX(AssetLibrary.Instance.breakSFX);
                await UniTask.Delay(2500, false, PlayerLoopTiming.Update);
                SwitchState(GameState.gameplay);
                break;
            case GameState.finish:
                UIanimator.SetTrigger("close");
                AudioManager.Instance.DisplayMusic(AssetLibrary.Instance.winMusic);
                AudioManager.Instance.DisplaySFX(AssetLibrary.Instance.peopleScreamFinish);
                await UniTask.Delay(850, false, PlayerLoopTiming.Update);
                AudioManager.Instance.DisplaySFX(AssetLibrary.Instance.finishSFX);
                // 850 + 5000 = 5850 ms after finish, the gameplay scene loads again.
                await UniTask.Delay(5000, false, PlayerLoopTiming.Update);
                ManageScenes.Instance.LoadScene(AssetLibrary.Instance.gameplayScene);
                break;
        }
    }
}
