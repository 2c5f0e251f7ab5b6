/*
 * Builds a static pool of coin projectiles from one scene template and stores the template's
 * parent so coins can be put back under it later.
 */
using UnityEngine;

public class CoinManager : MonoBehaviour
{
    //used to return to normal after an image effect
    public static Transform origParent = null;

    public static Pool<LinearProjectile> coinPool = new Pool<LinearProjectile>();

    [SerializeField]
    private LinearProjectile defaultCoin;

    private void Start()
    {
        origParent = defaultCoin.transform.parent;
        // Static fields outlive scene loads, so the pool is cleared before the check that decides
        // whether to create 40 coins.
        coinPool.Clear();
        if (!coinPool.PoolCreated())
        {

            coinPool.CreatePool(40, defaultCoin, null);
        }
    }
}
