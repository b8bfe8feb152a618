/*
 * Instantiates the ball or basket prefab. The instance's own PlayerDisplay registers it in its
 * Start.
 */
using UnityEngine;

public class DebugTool : MonoBehaviour
{
    public void SpawnBall()
    {
        GameObject ballInstance = Instantiate(AssetLibrary.Instance.ballObject);
        PlayerDisplay playerDisplay = ballInstance.GetComponent<PlayerDisplay>();
    }

    public void SpawnBasket()
    {
        GameObject basketInstance = Instantiate(AssetLibrary.Instance.basketObject);
        PlayerDisplay playerDisplay = basketInstance.GetComponent<PlayerDisplay>();
    }
}
