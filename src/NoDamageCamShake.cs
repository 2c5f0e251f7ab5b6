/*
 * Switches the shared static damage flag off or on through two public methods.
 */
using UnityEngine;

public class NoDamageCamShake : MonoBehaviour {

    public void DisableDamage() {
        StaticData.canTakeDamage = false;
    }

    public void EnableDamage() {
        StaticData.canTakeDamage = true;
    }
}
