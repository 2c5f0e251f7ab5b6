/*
 * Switches all its polygon colliders off on any collision, then back on in Update once
 * timeBetweenDamage has passed, so contact repeats on a fixed interval.
 */
using UnityEngine;

public class EnemyDOTAoE : MonoBehaviour, IPolyCollider
{

    [SerializeField] private PolySCollider[] colliders;

    [SerializeField] private float timeBetweenDamage = 0.15f;

    /// <summary>
    /// Infinity means no re-enable is pending, and Update restores it after re-enabling.
    /// </summary>
    private float nextDamageTime = float.PositiveInfinity;

    // Use this for initialization
    void Awake()
    {
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].RegisterReceiver(this);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (nextDamageTime < Time.time)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].gameObject.SetActive(true);
            }
            nextDamageTime = float.PositiveInfinity;
        }
    }

    public void CollisionEvent(PolyCollider pcollider)
    {
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].gameObject.SetActive(false);
        }
        // For example, a collision at time 2.0 with the default 0.15 re-enables the colliders on
        // the first frame after 2.15.
        nextDamageTime = Time.time + timeBetweenDamage;
    }
}
