/*
 * A scene-persistent holder of the input state, the pause state and open UI windows. The back
 * action closes the current window only if it is closable. ClearWindowList plays each open
 * window's out animation, optionally runs its close event, then empties the list. The EventSystem
 * reference is looked up again after each scene load by ManageScenes, since each scene brings its
 * own.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class GlobalListener : MonoBehaviour
{
    public static GlobalListener Instance { get; private set; }

    [HideInInspector]
    public UnityEvent eventForResume;
    /// <summary>
    /// Starts as purgatory. ManageScenes also sets it back to purgatory at the start of every scene
    /// load.
    /// </summary>
    public InputState currentInputState = InputState.purgatory;
    public CurrentGameState currentGameState = CurrentGameState.resumed;
    public EventSystem eventSystem;
    public UIWindow currentWindow;
    public List<UIWindow> currentWindows;
    public Transform inputNavigationPoint;
    public List<GameObject> inputNavigationObjects;

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this);
        FindEventSystem();
    }

    public void PerformBackAction()
    {
        if(currentWindow != null)
        {
            if (currentWindow.isClosable)
            {
                currentWindow.AnimateOut(currentWindow.animateOutType, true);
            }
        }
    }

    public void FindEventSystem()
    {
        eventSystem = FindObjectOfType<EventSystem>();
    }

    public void ClearWindowList(bool withEvent)
    {
        if (!withEvent)
        {
            foreach (UIWindow window in currentWindows)
            {
                // An empty string is passed as the first argument to build the trigger name for
                // the window's out animation.
                window.animator.SetTrigger(window.GetTriggerString("", window.animateOutType));
            }
        }
        else
        {
            foreach (UIWindow window in currentWindows)
            {
                window.animator.SetTrigger(window.GetTriggerString("", window.animateOutType));
                window.closeEvent.Invoke();
            }
        }

        currentWindows.Clear();
    }
}
