/*
 * Opens and closes an animated UI panel, and keeps a shared stack of closable windows so the top
 * one owns UI input and button focus. AnimateIn and AnimateInCustom activate the panel, move a
 * closable window to the top of GlobalListener's currentWindows, select its default button and
 * fire its Animator trigger. AnimateOut and AnimationOutCustom lock clicks and start a coroutine.
 * That coroutine removes the window from the stack, hands focus to the new top window, plays the
 * out trigger, waits 0.15 seconds and deactivates the panel. An open request made while the
 * coroutine runs is retried through AssetLibrary after 0.15 seconds. GetTriggerString maps
 * animation types and short codes to the same trigger names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using System.Linq;

public class UIWindow : MonoBehaviour
{
    [HideInInspector] public Animator animator;
    /// <summary>
    /// Non-null only while a close animation runs; open requests check it and wait.
    /// </summary>
    private Coroutine currentCoroutine = default;
    /// <summary>
    /// Shown while closing to block clicks, and hidden again by PanelOn.
    /// </summary>
    private GameObject clickLockObj;

    public UnityEvent closeEvent, openEvent;
    public bool withLock;

    public bool isClosable;

    public bool willHaveDefaultBtn;
    public Button defaultBtn;

    public windowAnimationType animateInType = windowAnimationType.fadeIn;
    public windowAnimationType animateOutType = windowAnimationType.fadeOut;
    private void Awake()
    {
        // The Animator must sit on this same object, because every trigger goes through it.
        animator = GetComponent<Animator>();
        if(withLock == true)
        {
            // When withLock is set, this object needs a child named Holder with a child named
            // ClickLock.
            clickLockObj = transform.Find("Holder").transform.Find("ClickLock").gameObject;
            ClickLockOff();
        }
    }




    public async void RegisterAsCurrentWindow()
    {
        GlobalListener.Instance.currentWindow = this;
        // Marks this window as current and switches global input to UI mode.
        GlobalListener.Instance.currentInputState = InputState.UI;
    }

    public async void SetDefaultBtn()
    {
        // If a default button is expected but not yet assigned, this waits frame by frame until
        // one is, then selects it. With neither set, it does nothing.
        if (defaultBtn != null || willHaveDefaultBtn == true)
        {
            await UniTask.WaitUntil(() => defaultBtn != null);

            defaultBtn.Select();
        }
    }

    /// <summary>
    /// Closing the top window returns current status and focus to the window below it. If the stack
    /// empties, no window is current.
    /// </summary>
    public void RemoveCurrentWindow()
    {
        GlobalListener.Instance.eventSystem.SetSelectedGameObject(null);
        GlobalListener.Instance.currentWindows.Remove(this);
        if (GlobalListener.Instance.currentWindows.Count == 0)
        {
            GlobalListener.Instance.currentWindow = null;
        }
        else
        {
            GlobalListener.Instance.currentWindows.Last().RegisterAsCurrentWindow();
            GlobalListener.Instance.currentWindows.Last().SetDefaultBtn();
        }
    }

    public void AnimateIn(windowAnimationType _type, bool withEvent)
    {
        if(currentCoroutine != null)
        {
            // While a close runs, the same request is queued again for 0.15 seconds later, so it
            // repeats until the close coroutine clears currentCoroutine.
            UnityEvent _event = new UnityEvent();
            _event.AddListener(() => { AnimateIn(_type, withEvent); });
            AssetLibrary.Instance.StartWaitForSecondAndDoThis(0.15f, _event);
        }
        else
        {
            // Only closable windows join the stack; other windows open without taking input focus.
            if (isClosable == true)
            {
                // A window opened again moves to the top instead of standing twice in the stack.
                GlobalListener.Instance.currentWindows.Remove(this);
                GlobalListener.Instance.currentWindows.Add(this);
                RegisterAsCurrentWindow();
            }
            SetDefaultBtn();

            // The named argument leaves _code empty, so the type alone picks the trigger.
            var _animationString = GetTriggerString(_animationType: _type);
            // The panel is activated before the trigger is set, so its Animator is running when
            // the trigger arrives.
            PanelOn();
            if (withEvent == true)
            {
                if (openEvent != null)
                {
                    openEvent.Invoke();
                }
            }
            animator.SetTrigger(_animationString);
        }
    }

    /// <summary>
    /// Works like AnimateIn but takes a short code such as "FI", and always fires openEvent.
    /// </summary>
    public void AnimateInCustom(string _type)
    {
        if (currentCoroutine != null)
        {
            UnityEvent _event = new UnityEvent();
            _event.AddListener(() => { AnimateInCustom(_type); });
            AssetLibrary.Instance.StartWaitForSecondAndDoThis(0.15f, _event);
        }
        else
        {
            if (isClosable == true)
            {
                GlobalListener.Instance.currentWindows.Remove(this);
                GlobalListener.Instance.currentWindows.Add(this);
                RegisterAsCurrentWindow();
            }
            SetDefaultBtn();

            var _animationString = GetTriggerString(_type);
            PanelOn();
            
            if (openEvent != null)
            {
                openEvent.Invoke();
            }
            
            animator.SetTrigger(_animationString);
        }
    }

    private IEnumerator AnimateOutCoroutine(string _trigger)
    {
        // This runs for closable and non-closable windows alike. For a window not in the stack,
        // the removal finds nothing, but the selection is still cleared and the top window is
        // registered again.
        RemoveCurrentWindow();
        animator.SetTrigger(_trigger);
        // currentCoroutine is cleared only after the wait and PanelOff, so a queued AnimateIn
        // reopens the panel only once it has been hidden.
        yield return StartCoroutine(RealtimeCoroutineUtil.WaitForRealSeconds(0.15f));
        PanelOff();
        currentCoroutine = default;
    }

    public void AnimateOut(windowAnimationType _type, bool _withEvent)
    {
        // The click lock stays shown through the fade and is hidden again only by PanelOn.
        ClickLockOn();
        var _animationString = GetTriggerString(_animationType: _type);

        if (_withEvent == true)
        {
            if (closeEvent != null)
            {
                closeEvent.Invoke();
            }
        }

        currentCoroutine = StartCoroutine(AnimateOutCoroutine(_animationString));
    }

    /// <summary>
    /// The code-based counterpart of AnimateOut, which always fires closeEvent.
    /// </summary>
    public void AnimationOutCustom(string _type)
    {
        ClickLockOn();
        var _animationString = GetTriggerString(_type);

        if (closeEvent != null)
        {
            closeEvent.Invoke();
        }
        currentCoroutine = StartCoroutine(AnimateOutCoroutine(_animationString));
    }

    /// <summary>
    /// Any type other than _null decides the trigger, and the code is ignored. An unknown code, or
    /// a type with no case, returns an empty string. For example, ("SLI") gives SlideLeftIn, and
    /// (_animationType: fadeOut) gives FadeOut.
    /// </summary>
    public string GetTriggerString(
        string _code = "",
        windowAnimationType _animationType = windowAnimationType._null)
    {
        string _trigger = "";

        if (_animationType != windowAnimationType._null)
        {
            switch (_animationType)
            {
                case windowAnimationType.slideRightOut:
                    _trigger = "SlideRightOut";
                    break;

                case windowAnimationType.slideBottomOut:
                    _trigger = "SlideBottomOut";
                    break;

                case windowAnimationType.slideTopOut:
                    _trigger = "SlideTopOut";
                    break;

                case windowAnimationType.slideLeftOut:
                    _trigger = "SlideLeftOut";
                    break;

                case windowAnimationType.fadeOut:
                    _trigger = "FadeOut";
                    break;

                case windowAnimationType.slideRightIn:
                    _trigger = "SlideRightIn";
                    break;

                case windowAnimationType.slideBottomIn:
                    _trigger = "SlideBottomIn";
                    break;

                case windowAnimationType.slideTopIn:
                    _trigger = "SlideTopIn";
                    break;

                case windowAnimationType.slideLeftIn:
                    _trigger = "SlideLeftIn";
                    break;

                case windowAnimationType.fadeIn:
                    _trigger = "FadeIn";
                    break;
            }
            return _trigger;
        }

        switch (_code)
        {
            case "SRO":
                _trigger = "SlideRightOut";
                break;

            case "SBO":
                _trigger = "SlideBottomOut";
                break;

            case "STO":
                _trigger = "SlideTopOut";
                break;

            case "SLO":
                _trigger = "SlideLeftOut";
                break;

            case "FO":
                _trigger = "FadeOut";
                break;
            case "SRI":
                _trigger = "SlideRightIn";
                break;

            case "SBI":
                _trigger = "SlideBottomIn";
                break;

            case "STI":
                _trigger = "SlideTopIn";
                break;

            case "SLI":
                _trigger = "SlideLeftIn";
                break;

            case "FI":
                _trigger = "FadeIn";
                break;
        }

        return _trigger;
    }

    public void ClickLockOn()
    {
        if (clickLockObj != null)
        {
            clickLockObj.SetActive(true);
        }
    }

    public void ClickLockOff()
    {
        if (clickLockObj != null)
        {
            clickLockObj.SetActive(false);
        }
    }

    public void PanelOff()
    {
        // Deactivating the object also stops coroutines running on this component.
        gameObject.SetActive(false);
    }

    public void PanelOn()
    {
        // The click lock is cleared before the panel shows, so a window reopened after a close
        // accepts clicks again.
        ClickLockOff();
        gameObject.SetActive(true);
    }
}
