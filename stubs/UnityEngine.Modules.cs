// Stand-in for Unity's modules and packages that the game uses beside the core: Events,
// EventSystems, UI, SceneManagement, Rendering and the Input System's PlayerInputManager.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (var _call in listeners.ToList())
            {
                _call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (var _call in listeners.ToList())
            {
                _call(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public enum EventTriggerType
    {
        PointerEnter,
        PointerClick,
        Select,
        Submit
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => FindObjectOfType<EventSystem>();

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
            // The trigger's select listeners get null here, where Unity passes a BaseEventData.
            selected?.GetComponent<EventTrigger>()?.OnSelect(null);
        }
    }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers;

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var _entry in triggers.Where(e => e.eventID == id).ToList())
            {
                _entry.callback.Invoke(eventData);
            }
        }

        public void OnPointerEnter(BaseEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);

        public void OnSelect(BaseEventData eventData) => Execute(EventTriggerType.Select, eventData);

        public void OnPointerClick(BaseEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);

        public void OnSubmit(BaseEventData eventData) => Execute(EventTriggerType.Submit, eventData);
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public void Select() => EventSystem.current.SetSelectedGameObject(gameObject);
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        private float fill = 1;

        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>
        /// The build settings: each scene's name and builder by build index, filled by the host.
        /// </summary>
        public static readonly Dictionary<int, (string name, Action build)> buildScenes = new Dictionary<int, (string, Action)>();

        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene { name = buildScenes[buildIndex].name };

        /// <summary>
        /// Rebuilds the scene within the call, while Unity finishes SceneManager.LoadScene in the
        /// next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);

        /// <summary>
        /// Loads on the next frame.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var _operation = new AsyncOperation();
            Engine.When(() => true, () =>
            {
                Engine.LoadScene(sceneBuildIndex);
                _operation.progress = 1;
                _operation.isDone = true;
            });
            return _operation;
        }
    }
}

namespace UnityEngine.Rendering
{
    public class VolumeProfile : ScriptableObject { }
}

namespace UnityEngine.InputSystem
{
    public class PlayerInputManager : Behaviour
    {
        public GameObject playerPrefab;
        /// <summary>
        /// Listeners take no argument here, whereas Unity's playerJoinedEvent passes the joined
        /// PlayerInput.
        /// </summary>
        public UnityEvent playerJoinedEvent;

        /// <summary>
        /// A device joins: while enabled, a copy of playerPrefab is made and announced.
        /// </summary>
        public GameObject JoinPlayer()
        {
            if (!enabled) return null;
            GameObject _player = Object.Instantiate(playerPrefab);
            playerJoinedEvent.Invoke();
            return _player;
        }
    }
}
