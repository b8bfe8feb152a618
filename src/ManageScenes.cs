/*
 * Persistent scene loader. It shows the loading panel and waits 1.8 seconds for its in animation.
 * It then loads the scene asynchronously while filling the bar, runs afterLoad, plays the out
 * animation and hides the panel after 0.25 seconds. Only then does it start any queued loads and
 * look up the new EventSystem.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class ManageScenes : MonoBehaviour
{
    public string currentScene;
    public GameObject loadingPanel;
    public Image loadingBarFill;
    public static ManageScenes Instance { get; private set; }
    public bool isOnTransition;
    public UnityEvent transitionQueueEvent;

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this);
        isOnTransition = false;
    }

    public void LoadScene(int sceneId, UnityEvent afterLoad = null)
    {
        if (isOnTransition)
        {
            // A request made during a transition is deferred until the current one ends.
            transitionQueueEvent.AddListener(() => StartCoroutine(LoadSceneAsync(sceneId, afterLoad)));
            return;
        }

        StartCoroutine(LoadSceneAsync(sceneId, afterLoad));
    }

    IEnumerator LoadSceneAsync(int sceneId, UnityEvent afterLoad = null)
    {
        // Queued loads start together; each after the first waits until the one before has ended.
        while (isOnTransition) yield return null;
        GlobalListener.Instance.currentInputState = InputState.purgatory;
        isOnTransition = true;
        loadingBarFill.fillAmount = 0f;
        loadingPanel.SetActive(true);
        loadingPanel.GetComponent<Animator>().SetTrigger("in");
        yield return new WaitForSeconds(1.8f);
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneId);

        while (!operation.isDone)
        {
            // Unity holds async progress at 0.9 until activation, so dividing by 0.9 maps it to 0
            // through 1. For example, 0.45 becomes 0.5.
            float progressValue = Mathf.Clamp01(operation.progress / 0.9f);
            loadingBarFill.fillAmount = progressValue;

            yield return null;
        }

        currentScene = SceneManager.GetSceneByBuildIndex(sceneId).name;
        loadingPanel.GetComponent<Animator>().SetTrigger("out");
        // Runs once the new scene is loaded, while the panel is still fading out.
        if (afterLoad != null) afterLoad.Invoke();
        yield return new WaitForSeconds(0.25f);
        loadingPanel.SetActive(false);
        // Cleared before the queue runs. The first queued coroutine then runs up to its own
        // isOnTransition = true, and any others see true and wait.
        isOnTransition = false;
        transitionQueueEvent.Invoke();
        transitionQueueEvent.RemoveAllListeners();
        GlobalListener.Instance.FindEventSystem();
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void GoToWebsite(string URL)
    {
        Application.OpenURL(URL);
    }

    public void ResetHighScore()
    {
        // Deletes every PlayerPrefs key, not only scores.
        PlayerPrefs.DeleteAll();
    }
}
