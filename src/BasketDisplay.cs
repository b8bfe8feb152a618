/*
 * A ball entering the basket's trigger while falling (y velocity below 0) and while isOn is set
 * causes one break for the ball. isOn is cleared at once, so a single entry counts only once.
 * GameplayManager sets it again each round. A clone basket instead leaves a detached particle
 * effect and destroys itself.
 */
using UnityEngine;

public class BasketDisplay : MonoBehaviour
{
    public GameObject basketObj;
    public GameObject basketLock;
    public bool isClone;
    public bool isOn;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Ball"))
        {
            if(collision.GetComponent<Rigidbody2D>().velocity.y < 0 && isOn)
            {
                isOn = false;
                OnInteraction();
            }
        }
    }

    public void OnInteraction()
    {
        if (!isClone)
        {
            ScoreboardManager.Instance.Break(PlayerType.ball);
        }
        else
        {
            GameObject particleInstance = Instantiate(AssetLibrary.Instance.basketCloneParticleObject, basketObj.transform);
            particleInstance.transform.SetParent(null);
            Destroy(basketObj);
        }
    }

    public void BasketLockOnOff(bool _context)
    {
        // The lock is shown when _context is false and hidden when it is true.
        basketLock.SetActive(!_context);
    }
}
