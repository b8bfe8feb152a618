/*
 * Steps two players through joining, one at a time, before gameplay starts. StartPlayerSelection
 * enables the PlayerInputManager and moves the state from _null to player1. Each later NextStage
 * call moves player1 to player2, and player2 to done. DisplayState fades out any player panel that
 * is showing. It then sets the prefab the input manager will spawn for the next joiner: the ball
 * object for player 1 and the basket object for player 2. At done it stops joining, fades out the
 * selection panel and, after 1.5 seconds, switches the game to gameplay. Other code reaches it
 * through the static Instance set in Awake.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.InputSystem;

public enum PlayerSelectionState
{
    _null,
    player1,
    player2,
    done
}

public class PlayerSelectionManager : MonoBehaviour
{
    private void Awake()
    {
        Instance = this;
        currentState = PlayerSelectionState._null;
    }

    public PlayerInputManager inputManager;

    public PlayerSelectionState currentState;

    public UIWindow playerSelectionPanel;
    public UIWindow player1Panel;
    public UIWindow player2Panel;

    public static PlayerSelectionManager Instance
    {
        get; private set;
    }

    public void StartPlayerSelection()
    {
        inputManager.enabled = true;
        PlayerSelection();
    }

    public float finishCooldown = 1000;

    public void PlayerSelection()
    {
        NextStage();
    }

    /// <summary>
    /// A call in the done state leaves the state as done and runs the done branch of DisplayState
    /// again.
    /// </summary>
    public async UniTaskVoid NextStage()
    {
        switch (currentState)
        {
            case PlayerSelectionState._null:
                // Only the first step fades in the outer selection panel; later steps swap the
                // inner player panels.
                playerSelectionPanel.AnimateIn(windowAnimationType.fadeIn, false); currentState = PlayerSelectionState.player1;
                break;
            case PlayerSelectionState.player1:
                currentState = PlayerSelectionState.player2;
                break;
            case PlayerSelectionState.player2:
                currentState = PlayerSelectionState.done;
                break;
        }
        DisplayState(currentState);
        await UniTask.Yield();
    }

    public async UniTaskVoid DisplayState(PlayerSelectionState _state)
    {
        // Both player panels are faded out first, so only the panel for the new state is animated
        // in.
        if (player1Panel.isActiveAndEnabled == true)
        {
            player1Panel.AnimateOut(windowAnimationType.fadeOut, false);
        }
        if(player2Panel.isActiveAndEnabled == true)
        {
            player2Panel.AnimateOut(windowAnimationType.fadeOut, false);
        }

        switch (currentState) {
            case PlayerSelectionState.player1:
                // The PlayerInputManager spawns playerPrefab for the next player who joins, so
                // this decides that player 1 controls the ball.
                inputManager.playerPrefab = AssetLibrary.Instance.ballObject;
                player1Panel.AnimateIn(windowAnimationType.fadeIn, false);
                break;
            case PlayerSelectionState.player2:
                inputManager.playerPrefab = AssetLibrary.Instance.basketObject;
                player2Panel.AnimateIn(windowAnimationType.fadeIn, false);
                break;
            case PlayerSelectionState.done:
                // Disabling the input manager stops further joins once both players are in.
                inputManager.enabled = false;
                playerSelectionPanel.AnimateOut(windowAnimationType.fadeOut, false);

                // UniTask.Delay counts in milliseconds, so gameplay starts 1.5 seconds after the
                // panel begins fading.
                await UniTask.Delay(1500);
                GameplayManager.Instance.SwitchState(GameState.gameplay);
                break;
        }

    }
}
