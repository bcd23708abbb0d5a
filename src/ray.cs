/*
 * Hit handler for a projectile. Enemies and the player get GetHit and the projectile is removed
 * 0.1 s later, a "wall" removes it at once, and any other tag leaves it flying.
 */
using UnityEngine;

public class ray : MonoBehaviour {

    void OnTriggerEnter(Collider col) {
        if (col.gameObject.tag == "Enemy") {
            print("enemy hit");
            col.gameObject.GetComponent<EnemyAI>().GetHit();
            Destroy(this.gameObject, 0.1f);
        } else if (col.gameObject.tag == "Player") {
            print("player hit");
            col.gameObject.GetComponent<PlayerScript>().GetHit();
            Destroy(this.gameObject, 0.1f);
        } else if (col.gameObject.tag == "wall") {
            print("bullet target" + col.gameObject.name);
            Destroy(this.gameObject);
        }
    }
}
