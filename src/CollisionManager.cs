/*
 * Tests bounding spheres in SphereCollideTest.all each frame. Entry 0 is treated as the player and
 * is tested against every other entry, and then the remaining entries are tested against each
 * other. The first loop also refreshes each entry's world-space center and radius, and the second
 * loop reads those values, so the loops must stay in this order.
 */
using UnityEngine;

public class CollisionManager : MonoBehaviour
{

    void Update()
    {
        // At least one entry must be registered, because indexing 0 on an empty list throws.
        SphereCollideTest player1 = SphereCollideTest.all[0];
        
        player1.actualCenter = player1.myt.TransformPoint(player1.c.center);
        // Only the x component of the world scale is used to scale the radius.
        player1.actualRadius = player1.c.radius * player1.myt.lossyScale.x;
        
        float distToCheck = 0.0f;
        //Go through all sphere tests and decide if they are colliding with our player 1.
        for (int i = 1; i < SphereCollideTest.all.Count; i++)
        {
            SphereCollideTest obj = SphereCollideTest.all[i];
            obj.actualCenter = obj.myt.TransformPoint(obj.c.center);
            obj.actualRadius = obj.c.radius * obj.myt.lossyScale.x;
            distToCheck = Vector3.Distance(player1.actualCenter, obj.actualCenter);
            // Touching counts as colliding: radii 1 and 2 with centers 3 apart give 3 >= 3.
            if ((player1.actualRadius + obj.actualRadius) >= distToCheck)//Then we are colliding!
            {
                
            }
        }
        
        //Check the remaining sphere tests against each other.
        for (int i = 1; i < SphereCollideTest.all.Count; i++)
        {
            player1 = SphereCollideTest.all[i];
            if(!player1.gameObject.activeSelf)
            {
                continue;
            }
            
            // Starting at i + 1 tests each pair once and never tests an entry against itself.
            for (int j = i + 1; j < SphereCollideTest.all.Count; j++)
            {
                SphereCollideTest enemy = SphereCollideTest.all[j];
                if(!enemy.gameObject.activeSelf)
                {
                    continue;
                }
                distToCheck = Vector3.Distance(player1.actualCenter, enemy.actualCenter);
                if ((player1.actualRadius + enemy.actualRadius) >= distToCheck)//Then we are colliding!
                {
                    
                }
            }
        }
    }
}
