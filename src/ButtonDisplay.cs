/*
 * Wires sounds and selection into a UI Button at Awake by adding an EventTrigger. When
 * alwaysSelected is set, pointer hover selects the button. Select plays the hover sound, so mouse
 * and gamepad navigation share one sound path. PointerClick and Submit both play the click sound.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ButtonDisplay : MonoBehaviour
{
    public EventTrigger trigger;
    public EventTrigger.Entry entry;

    [SerializeField] private bool alwaysSelected = true;

    private UnityEngine.UI.Button btn;

    private void Awake()
    {
        btn = GetComponent<UnityEngine.UI.Button>();
        SetThings();
    }

    /// <summary>
    /// Every entry is added synchronously before the yield, so the triggers are live as soon as
    /// Awake returns.
    /// </summary>
    public async UniTaskVoid SetThings()
    {
        trigger = gameObject.AddComponent<EventTrigger>();

        entry = new EventTrigger.Entry();

        if (alwaysSelected)
        {
            entry.eventID = EventTriggerType.PointerEnter;
            entry.callback.AddListener((eventData) => {
                btn.Select();
            });
        }
        trigger.triggers.Add(entry);

        // The entry field is reused for each trigger. After this method it holds the Submit entry.
        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.Select;
        entry.callback.AddListener((eventData) => {
            AudioManager.Instance.DisplaySFX(AssetLibrary.Instance.defaultHoverSound);
        });
        trigger.triggers.Add(entry);
        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback.AddListener((eventData) => {
            AudioManager.Instance.DisplaySFX(AssetLibrary.Instance.defaultClickSound);
        });
        trigger.triggers.Add(entry);
        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.Submit;
        entry.callback.AddListener((eventData) => {
            AudioManager.Instance.DisplaySFX(AssetLibrary.Instance.defaultClickSound);
        });
        trigger.triggers.Add(entry);

        await UniTask.Yield();
    }
}
