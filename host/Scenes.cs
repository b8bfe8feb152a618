// The build settings' scenes, as the scene files and the inspector would make them: 0 "Intro" and
// 2 "Gameplay", the prefabs, and blank sprites and silent clips for the art and sound.
using System.Reflection;
using Cinemachine;
using TarodevController;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Only indices 0 and 2 are filled. Engine.LoadScene looks builders up here by index, and
    /// Program loads index 0 first.
    /// </summary>
    public static void Register()
    {
        SceneManager.buildScenes[0] = ("Intro", BuildIntro);
        SceneManager.buildScenes[2] = ("Gameplay", BuildGameplay);
    }

    /// <summary>
    /// Runs inside Engine.LoadScene while building is raised, so no Awake is sent until this method
    /// returns and every field below is set; the roots are then woken together.
    /// </summary>
    private static void BuildIntro()
    {
        var library = Add<AssetLibrary>("AssetLibrary");
        // Every public CMS_SFX or CMS_Music field of the library gets an asset named after the
        // field. This must come before the players are made, because Skill looks its sound up
        // among these fields and AudioManager.lastMusic takes mainMenuMusic from them.
        foreach (FieldInfo field in typeof(AssetLibrary).GetFields())
        {
            if (field.FieldType == typeof(CMS_SFX)) field.SetValue(library, Sound(field.Name));
            if (field.FieldType == typeof(CMS_Music)) field.SetValue(library, Music(field.Name));
        }
        library.ballStats = Stats(5);
        library.basketStats = Stats(5);
        library.allInputTypes.Add(Input(InputTypeEnum.keyboard));
        library.allInputTypes.Add(Input(InputTypeEnum.gamepad));
        library.currentInputType = library.allInputTypes[0];
        library.allBackgrounds.Add(new Sprite { name = "Background1" });
        library.allBackgrounds.Add(new Sprite { name = "Background2" });

        // The Prefabs root is inactive, so the templates under it never get Awake, Start or Update
        // and are missed by FindObjectOfType, Find and the physics. It is kept across loads.
        // Instantiate copies each template's own active flag, which stays true, so copies placed
        // under an active parent run.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        Object.DontDestroyOnLoad(prefabs);
        library.allMaps.Add(Make("Map1", prefabs.transform));
        library.allMaps.Add(Make("Map2", prefabs.transform));
        library.ballObject = Player("Ball", PlayerType.ball, prefabs.transform, library);
        // The tag is set on the template after it is built, and Instantiate copies it to each
        // ball.
        library.ballObject.tag = "Ball";
        library.basketObject = Player("Basket", PlayerType.basket, prefabs.transform, library);
        // A trigger circle of radius 0.5 sits one unit above the basket and moves with it, because
        // child positions add to the parent's. A live ball overlapping it makes the engine send
        // OnTriggerEnter2D to both objects. Its distance of 1 from the basket's own collider
        // equals the radii sum 0.5 + 0.5, and overlap needs strictly less, so the two never
        // trigger each other.
        var hoop = Add<Collider2D>("Hoop", library.basketObject.transform, 0, 1);
        hoop.isTrigger = true;
        var basketDisplay = hoop.gameObject.AddComponent<BasketDisplay>();
        // These references point inside the Basket template, so Instantiate repoints them to the
        // new copy's own hoop and basket.
        basketDisplay.basketObj = library.basketObject;
        library.basketObject.GetComponent<PlayerDisplay>().basketDisplay = basketDisplay;

        var clone = Add<BasketDisplay>("BasketClone", prefabs.transform);
        // The clone points at itself, and Instantiate repoints a copy to point at itself too. Its
        // mass of 50 makes AddForce move it a fiftieth as much as a mass-1 body.
        clone.basketObj = clone.gameObject;
        clone.isClone = true;
        clone.isOn = true;
        clone.gameObject.AddComponent<Collider2D>().isTrigger = true;
        clone.gameObject.AddComponent<Rigidbody2D>().mass = 50;
        library.basketCloneObject = clone.gameObject;
        library.basketCloneParticleObject = Add<ParticleSystem>("BasketCloneParticle", prefabs.transform).gameObject;
        // playOnAwake makes each live copy log its particles as soon as it is woken.
        library.basketCloneParticleObject.GetComponent<ParticleSystem>().playOnAwake = true;

        // The button's images and text sit on child objects, so a copy gets its own children and
        // has the animator and these four references repointed to them.
        var skillButton = Add<SkillBtnDisplay>("SkillButton", prefabs.transform);
        skillButton.animator = skillButton.gameObject.AddComponent<Animator>();
        skillButton.iconImage = Add<Image>("Icon", skillButton.transform);
        skillButton.cooldownImage = Add<Image>("Cooldown", skillButton.transform);
        skillButton.inputIconImage = Add<Image>("InputIcon", skillButton.transform);
        skillButton.cooldownTxt = Add<TextMeshProUGUI>("CooldownText", skillButton.transform);
        library.skillObj = skillButton.gameObject;

        var navigation = Add<InputNavigationDisplay>("InputNavigation", prefabs.transform);
        navigation.text = Add<TextMeshProUGUI>("Label", navigation.transform);
        navigation.icon = Add<Image>("Icon", navigation.transform);
        library.inputNavigationObject = navigation.gameObject;

        var audio = Add<AudioManager>("AudioManager");
        audio.musicSource = audio.gameObject.AddComponent<AudioSource>();
        // Music loops, so its isPlaying stays true after Play; sound effects count as playing only
        // for the clip's length.
        audio.musicSource.loop = true;
        audio.sfxSource = audio.gameObject.AddComponent<AudioSource>();
        audio.lastMusic = library.mainMenuMusic;

        Add<GlobalListener>("GlobalListener");
        var scenes = Add<ManageScenes>("ManageScenes");
        scenes.loadingPanel = Add<Animator>("LoadingPanel", scenes.transform).gameObject;
        scenes.loadingPanel.SetActive(false);
        scenes.loadingBarFill = Add<Image>("LoadingBarFill", scenes.loadingPanel.transform);
        Add<EventSystem>("EventSystem");

        var intro = Add<IntroManager>("Intro");
        intro.animator = intro.gameObject.AddComponent<Animator>();
        // Triggering "intro" on this animator sends GetIntoGame to the Intro object 3 s later,
        // which is 180 frames.
        intro.animator.events["intro"] = (3, "GetIntoGame");
    }

    /// <summary>
    /// Built when index 2 loads; the Intro roots that were not kept across loads are destroyed
    /// first.
    /// </summary>
    private static void BuildGameplay()
    {
        Add<EventSystem>("EventSystem");
        var gameplay = Add<GameplayManager>("GameplayManager");
        // The ball's spawn point sits 10 units above the manager; the basket's and the map's
        // points sit on it.
        gameplay.ballPoint = Make("BallPoint", gameplay.transform, 0, 10).transform;
        gameplay.basketPoint = Make("BasketPoint", gameplay.transform).transform;
        gameplay.backgroundSprite = Add<SpriteRenderer>("Background", gameplay.transform);
        gameplay.mapPoint = Make("MapPoint", gameplay.transform).transform;
        gameplay.UIanimator = Add<Animator>("HUD", gameplay.transform);
        gameplay.ballFinishPanel = Window("BallFinishPanel", gameplay.transform);
        gameplay.basketFinishPanel = Window("BasketFinishPanel", gameplay.transform);

        var cameras = Add<CameraManager>("CameraManager");
        cameras.startCamera = VirtualCamera("StartCamera", cameras.transform);
        cameras.mainCamera = VirtualCamera("MainCamera", cameras.transform);
        cameras.cameras.Add(cameras.startCamera);
        cameras.cameras.Add(cameras.mainCamera);

        var people = Add<PeopleDisplay>("PeopleDisplay");
        people.ballAnimators.Add(Add<Animator>("BallFans", people.transform));
        people.basketAnimators.Add(Add<Animator>("BasketFans", people.transform));

        var skills = Add<SkillDisplay>("SkillDisplay");
        skills.ballSkillPoint = Make("BallSkillPoint", skills.transform).transform;
        skills.basketSkillPoint = Make("BasketSkillPoint", skills.transform).transform;

        var scoreboard = Add<ScoreboardManager>("ScoreboardManager");
        scoreboard.ballScoreTxt = Add<TextMeshProUGUI>("BallScore", scoreboard.transform);
        scoreboard.basketScoreTxt = Add<TextMeshProUGUI>("BasketScore", scoreboard.transform);
        scoreboard.timerTxt = Add<TextMeshProUGUI>("Timer", scoreboard.transform);

        var selection = Add<PlayerSelectionManager>("PlayerSelectionManager");
        // The join manager starts disabled, so the host's join command gets null until something
        // enables it. Each join then calls PlayerSelection through playerJoinedEvent.
        selection.inputManager = selection.gameObject.AddComponent<PlayerInputManager>();
        selection.inputManager.enabled = false;
        selection.inputManager.playerJoinedEvent.AddListener(selection.PlayerSelection);
        selection.playerSelectionPanel = Window("PlayerSelectionPanel", selection.transform);
        selection.player1Panel = Window("Player1Panel", selection.transform);
        selection.player2Panel = Window("Player2Panel", selection.transform);

        Add<DebugTool>("DebugTool");
    }

    /// <summary>
    /// Parents before positioning, so the offset is taken from the parent: Make("BallPoint",
    /// manager, 0, 10) ends 10 units above the manager wherever it is.
    /// </summary>
    private static GameObject Make(string _name, Transform _parent = null, float _x = 0, float _y = 0)
    {
        var gameObject = new GameObject(_name);
        gameObject.transform.SetParent(_parent);
        gameObject.transform.localPosition = new Vector3(_x, _y);
        return gameObject;
    }

    private static T Add<T>(string _name, Transform _parent = null, float _x = 0, float _y = 0) where T : Component
    {
        return Make(_name, _parent, _x, _y).AddComponent<T>();
    }

    /// <summary>
    /// PlayerDisplay is the first component after the Transform, so
    /// GetComponent&lt;PlayerDisplay&gt; finds it. The skills list gets one new asset per skill, in
    /// the order the skill command's zero-based index uses: "skill 1 0" on a ball fires
    /// FreezeTheBasket.
    /// </summary>
    private static GameObject Player(string _name, PlayerType _type, Transform _prefabs, AssetLibrary _library)
    {
        var player = Add<PlayerDisplay>(_name, _prefabs);
        player.type = _type;
        player.controller = player.gameObject.AddComponent<PlayerController>();
        player.controller._input = player.gameObject.AddComponent<PlayerInput>();
        player.playerAnimator = player.gameObject.AddComponent<PlayerAnimator>();
        player.playerAnimator._skillParticles = player.gameObject.AddComponent<ParticleSystem>();
        player.rb = player.gameObject.AddComponent<Rigidbody2D>();
        player.gameObject.AddComponent<Collider2D>();
        player.staminaSlider = Add<Slider>("Stamina", player.transform);
        player.focusCam = VirtualCamera("FocusCamera", player.transform);
        // Skill: cost, cooldown in seconds, usage time in milliseconds.
        if (_type == PlayerType.ball)
        {
            player.skills.Add(Skill(SkillType.FreezeTheBasket, _type, 40, 5, 3000, _library));
            player.skills.Add(Skill(SkillType.ParabolicCilobarap, _type, 30, 5, 0, _library));
        }
        else
        {
            // The basket weighs 10 against the ball's default 1, so the same impulse moves it a
            // tenth as fast.
            player.rb.mass = 10;
            player.skills.Add(Skill(SkillType.ShadowCloneJutsu, _type, 50, 8, 3000, _library));
            player.skills.Add(Skill(SkillType.Ashamed, _type, 20, 4, 2000, _library));
            player.skills.Add(Skill(SkillType.ForcePush, _type, 30, 5, 1000, _library));
        }
        return player.gameObject;
    }

    private static CMS_Skill Skill(SkillType _type, PlayerType _playerType, int _cost, int _cooldown, int _usageTime, AssetLibrary _library)
    {
        var skill = ScriptableObject.CreateInstance<CMS_Skill>();
        skill.name = skill.skillName = _type.ToString();
        skill.skillType = _type;
        skill.playerType = _playerType;
        skill.skillIcon = new Sprite { name = skill.name };
        skill.skillInputIcon = new Sprite { name = skill.name + "Input" };
        skill.cost = _cost;
        skill.cooldown = _cooldown;
        skill.usageTime = _usageTime;
        // Lowers the first letter and appends SFX, so ShadowCloneJutsu reads the library field
        // shadowCloneJutsuSFX, which must exist as a public field.
        string sound = char.ToLower(skill.name[0]) + skill.name.Substring(1) + "SFX";
        skill.skillSFX = (CMS_SFX)typeof(AssetLibrary).GetField(sound).GetValue(_library);
        return skill;
    }

    private static CinemachineVirtualCamera VirtualCamera(string _name, Transform _parent)
    {
        var camera = Add<CinemachineVirtualCamera>(_name, _parent);
        // The noise component sits on the camera's own object, where the camera's
        // GetCinemachineComponent finds it.
        camera.gameObject.AddComponent<CinemachineBasicMultiChannelPerlin>();
        return camera;
    }

    private static UIWindow Window(string _name, Transform _parent)
    {
        var window = Add<Animator>(_name, _parent).gameObject.AddComponent<UIWindow>();
        // The panel is hidden from the start, so it gets its first Awake only when something shows
        // it.
        window.gameObject.SetActive(false);
        return window;
    }

    private static PlayerStats Stats(float _speed)
    {
        var stats = ScriptableObject.CreateInstance<PlayerStats>();
        stats.BaseSpeed = _speed;
        return stats;
    }

    private static InputType Input(InputTypeEnum _type)
    {
        var input = ScriptableObject.CreateInstance<InputType>();
        input.name = input.inputName = _type.ToString();
        input.inputType = _type;
        input.inputIcon = new Sprite { name = input.name };
        return input;
    }

    private static AudioClip Clip(string _name, float _seconds)
    {
        // Mono at 44100 samples per second, so the clip's length equals _seconds: 20 s of music is
        // 882000 samples.
        return AudioClip.Create(_name, (int)(_seconds * 44100), 1, 44100, false);
    }

    private static CMS_SFX Sound(string _name)
    {
        var sound = ScriptableObject.CreateInstance<CMS_SFX>();
        sound.name = sound.sfxName = _name;
        // Effects last 1 s and music 20 s; that is how long a source without loop counts as
        // playing.
        sound.sfxClip = Clip(_name, 1);
        return sound;
    }

    private static CMS_Music Music(string _name)
    {
        var music = ScriptableObject.CreateInstance<CMS_Music>();
        music.name = music.musicName = _name;
        music.musicClip = Clip(_name, 20);
        return music;
    }
}
