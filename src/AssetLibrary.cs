/*
 * A scene-persistent registry of inspector-assigned prefabs, stats, audio, store items,
 * post-processing profiles and scene build indices, read by the other managers through the static
 * Instance. It can also run a UnityEvent after a delay, either in scaled game time or in real
 * time. Because the object survives scene loads, its coroutines keep running across them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;

public class AssetLibrary : MonoBehaviour
{
    /// <summary>
    /// Awake sets this on every instance, so the last one to wake becomes the one everyone reads.
    /// DontDestroyOnLoad keeps it alive through ManageScenes loads.
    /// </summary>
    public static AssetLibrary Instance { get; private set; }

    public GameObject ballObject;
    public GameObject basketObject;
    public GameObject basketCloneObject;
    public GameObject basketCloneParticleObject;
    /// <summary>
    /// PlayerDisplay copies one of these two into its controller's Stats, depending on whether it
    /// is the ball or the basket.
    /// </summary>
    public TarodevController.PlayerStats ballStats;
    public TarodevController.PlayerStats basketStats;
    public InputType currentInputType;
    public CMS_StoreItem currentBoxSet;
    public CMS_StoreItem currentEnviromentSet;
    public CMS_StoreItem currentPlayObjectSet;
    public PlayModeType currentPlayMode;
    public GameObject storeItemObject;
    public GameObject playModeItemObject;
    /// <summary>
    /// GameplayManager draws one map per round and one background per scene at random from these
    /// lists, so each list needs at least one entry.
    /// </summary>
    public List<GameObject> allMaps;
    public List<Sprite> allBackgrounds;

    public CMS_Music breakMusic;
    public CMS_Music idleMusic;
    public CMS_Music playerSelectMusic;
    public CMS_Music winMusic;

    public CMS_SFX ashamedSFX;
    public CMS_SFX basketSFX;
    public CMS_SFX ballSFX;
    public CMS_SFX breakSFX;
    public CMS_SFX peopleScreamStart;
    public CMS_SFX peopleScreamBreak;
    public CMS_SFX peopleScreamFinish;
    public CMS_SFX finishSFX;
    public CMS_SFX forcePushSFX;
    public CMS_SFX freezeTheBasketSFX;
    public CMS_SFX parabolicCilobarapSFX;
    public CMS_SFX shadowCloneJutsuSFX;
    public CMS_SFX startRoundSFX;

    public List<CMS_StoreItem> allStoreItems;
    public List<InputType> allInputTypes;
    public List<CMS_Music> allMusics;
    public List<CMS_SFX> allSFXs;
    public List<CMS_StoreItem> allPlayModes;
    public List<CMS_StoreItem> allSkills;
    public List<CMS_InputNavigation> allGameplayNavigations;
    public List<CMS_InputNavigation> allUINavigation;
    public List<CMS_InputNavigation> allPurgatoryNavigation;
    public GameObject inputNavigationObject;
    public CMS_SFX defaultAppearSound;
    public CMS_SFX defaultDropSound;
    public CMS_SFX defaultMatchSound;
    public CMS_SFX defaultPopSound;
    public CMS_SFX defaultChibiSound;
    public CMS_SFX defaultTutorialSound;
    public CMS_SFX defaultAchivementNTFSound;
    public CMS_SFX defaultWarningNTFSound;
    public CMS_SFX defaultHoverSound;
    public CMS_SFX defaultClickSound;
    public CMS_Music mainMenuMusic;
    public List<CMS_Music> gameplayMusics;
    public GameObject starterObj;
    public GameObject skillObj;
    public GameObject playObject;
    public GameObject popParticle;
    public GameObject circlePlayObjectItem;
    public GameObject listPlayObjectItem;
    public GameObject achivementPanel;
    public GameObject smallNotification;
    public GameObject mediumNotification;
    public GameObject bigNotification;
    public GameObject smallPopUp;
    public GameObject mediumPopUp;
    public GameObject bigPopUp;
    public Sprite ntfWarningIcon;
    public Sprite ntfAchivementIcon;
    public GameObject windowLock;
    public GameObject chibiObject;
    public GameObject chibiTextObject;
    public VolumeProfile blueScreenEffect;
    public VolumeProfile lightBlueScreenEffect;
    public VolumeProfile redScreenEffect;
    public VolumeProfile blackScreenEffect;
    public VolumeProfile pinkScreenEffect;
    public VolumeProfile orangeScreenEffect;
    public Sprite[] mainMenuBanners;
    /// <summary>
    /// Build indices passed to ManageScenes.LoadScene. The finish state and the intro both load
    /// gameplayScene.
    /// </summary>
    public int menuScene = 1;
    public int gameplayScene = 2;
    public int cookingScene = 3;
    public int purgatoryScene = 4;

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this);
    }

    #region Event Handling

    /// <summary>
    /// Starts the wait on this persistent object, so the event still fires if the scene changes
    /// meanwhile.
    /// </summary>
    public void StartWaitForSecondAndDoThis(float time, UnityEvent _event)
    {
        StartCoroutine(WaitForsecondAndDoThis(time, _event));
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so with Time.timeScale at 0 the event is held back until
    /// time runs again.
    /// </summary>
    public IEnumerator WaitForsecondAndDoThis(float time, UnityEvent _event)
    {
        yield return new WaitForSeconds(time);
        _event.Invoke();
    }

    public void StartWaitForSecondRealTimeAndDoThis(float time, UnityEvent _event)
    {
        StartCoroutine(WaitForSecondRealTimeAndDoThis(time, _event));
    }


    /// <summary>
    /// Counts unscaled seconds, so the event fires even while the game is paused through timeScale.
    /// </summary>
    public IEnumerator WaitForSecondRealTimeAndDoThis(float time, UnityEvent _event)
    {
        yield return StartCoroutine(RealtimeCoroutineUtil.WaitForRealSeconds(time));
        _event.Invoke();
    }

    #endregion
}

public static class RealtimeCoroutineUtil
{
    /// <summary>
    /// Polls once per frame until realtimeSinceStartup passes start + time. For example, start 10.0
    /// and time 1.5 gives the first frame at or after 11.5. A time of 0 or less ends at once
    /// without yielding.
    /// </summary>
    public static IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }
}
