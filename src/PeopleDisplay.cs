/*
 * Plays crowd animations for the two fan groups. Each animator gets a trigger named by mood plus a
 * random suffix from 0 to 3, since Random.Range with integers excludes the max. For example, it
 * might get "idle2". On ballWin the ball fans get "win" triggers and the basket fans get "sad"
 * triggers. basketWin mirrors this, and idle sets both groups to idle.
 */
using System.Collections.Generic;
using UnityEngine;

public class PeopleDisplay : MonoBehaviour
{
    public List<Animator> ballAnimators;
    public List<Animator> basketAnimators;

    public static PeopleDisplay Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void DisplayAnimation(PeopleAnimationType _type)
    {
        switch (_type)
        {
            case PeopleAnimationType.idle:

                foreach (Animator animator in ballAnimators)
                {
                    animator.SetTrigger("idle" + Random.Range(0, 4));
                }

                foreach (Animator animator in basketAnimators)
                {
                    animator.SetTrigger("idle" + Random.Range(0, 4));
                }

                break;
            case PeopleAnimationType.ballWin:

                foreach (Animator animator in ballAnimators)
                {
                    animator.SetTrigger("win" + Random.Range(0, 4));
                }

                foreach (Animator animator in basketAnimators)
                {
                    animator.SetTrigger("sad" + Random.Range(0, 4));
                }

                break;
            case PeopleAnimationType.basketWin:

                foreach (Animator animator in ballAnimators)
                {
                    animator.SetTrigger("sad" + Random.Range(0, 4));
                }

                foreach (Animator animator in basketAnimators)
                {
                    animator.SetTrigger("win" + Random.Range(0, 4));
                }

                break;
        }
    }
}
