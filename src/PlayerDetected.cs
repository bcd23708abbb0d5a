using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class PlayerDetected : MonoBehaviour {

    /// <summary>
    /// Sends the guard this vision object belongs to toward the waypoint.
    /// </summary>
    public void EnableAI (GameObject waypoint) {
        transform.root.GetComponent<AICharacterControl> ().target = waypoint.transform;
    }
}
