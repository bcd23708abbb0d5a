/*
 * Patrols between two waypoint objects. Start detaches the first two children and fixes them at
 * height 4.7, and waypoint triggers then tell the EnemyVision child's PlayerDetected which one to
 * head for.
 */
using UnityEngine;

public class walk : MonoBehaviour {
    GameManager gameManager;
    public GameObject player;
    GameObject w1;
    GameObject w2;

    Vector3 pos1;
    Vector3 pos2;
    // Use this for initialization
    void Start() {
        player = GameObject.FindWithTag("Player");

        gameManager = FindObjectOfType<GameManager>();
        GetComponent<EnemyAI>().player = player;

        w1 = gameObject.transform.GetChild(0).gameObject;
        // Both children are read before either is detached, since unparenting w1 would shift w2 to
        // index 0.
        w2 = gameObject.transform.GetChild(1).gameObject;

        pos1 = w1.transform.position;
        pos2 = w2.transform.position;

        pos1.y = 4.7f;
        pos2.y = 4.7f;

        // Once unparented, the waypoints no longer move with the enemy.
        w1.transform.parent = null;
        w1.transform.position = pos1;

        w2.transform.parent = null;
        w2.transform.position = pos2;
    }

    void OnTriggerEnter(Collider col) {
        if (col.gameObject.tag == "WayPoint1") {
            print("w1");
            transform.FindChild("EnemyVision").GetComponent<PlayerDetected>().EnableAI(w1);
        } else if (col.gameObject.tag == "WayPoint2") {
            print("w2");
            transform.FindChild("EnemyVision").GetComponent<PlayerDetected>().EnableAI(w2);
        }
    }

    /// <summary>
    /// Entering a waypoint passes that same waypoint, but every physics step spent inside it then
    /// passes the other one, sending the enemy on while it overlaps.
    /// </summary>
    void OnTriggerStay(Collider col) {
        if (col.gameObject.tag == "WayPoint1") {
            print("w1");
            transform.FindChild("EnemyVision").GetComponent<PlayerDetected>().EnableAI(w2);
        } else if (col.gameObject.tag == "WayPoint2") {
            print("w2");
            transform.FindChild("EnemyVision").GetComponent<PlayerDetected>().EnableAI(w1);
        }
    }
}
