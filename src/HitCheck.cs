using UnityEngine;

/// <summary>
/// On an enemy's forearm or the player's weapon: while its owner is hitting, a touch lands a hit.
/// The forearm hits the player once per punch; the weapon hits an enemy that can be hit, which is
/// then immune for 0.4 s.
/// </summary>
public class HitCheck : MonoBehaviour {
    EnemyAI enemy;
    PlayerScript player;

    void Start () {
        enemy = transform.root.GetComponent<EnemyAI> ();
        player = transform.root.GetComponent<PlayerScript> ();
    }

    void OnTriggerStay (Collider col) {
        if (enemy && enemy.hitting && col.gameObject.tag == "Player") {
            enemy.hitting = false;
            col.gameObject.GetComponent<PlayerScript> ().GetHit ();
        } else if (player && player.hitting && col.gameObject.tag == "Enemy" && col.gameObject.GetComponent<EnemyAI> ().canBeHit) {
            col.gameObject.GetComponent<EnemyAI> ().GetHit ();
            col.gameObject.GetComponent<EnemyAI> ().SetCanBeHit ();
        }
    }
}
