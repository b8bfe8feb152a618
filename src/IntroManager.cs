/*
 * On Start, sets vSync to every frame and asks for 60 fps, then plays the intro animation. While
 * vSync is on, Unity ignores the frame-rate target.
 */
using UnityEngine;

public class IntroManager : MonoBehaviour
{
    public Animator animator;
    public static IntroManager Instance { get; private set; }
    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        QualitySettings.vSyncCount = 1;
        Application.targetFrameRate = 60;
        DisplayIntro();
    }

    public void DisplayIntro()
    {
        animator.SetTrigger("intro");
    }

    /// <summary>
    /// Goes through ManageScenes, so the load gets the loading panel and the transition queue.
    /// </summary>
    public void GetIntoGame()
    {
        ManageScenes.Instance.LoadScene(AssetLibrary.Instance.gameplayScene);
    }

}
