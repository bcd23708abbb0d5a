/*
 * When an "Enemy" enters this trigger it raises the alarm. The enemy's first child and the alarm
 * sound turn on, the player camera and in-game UI turn off, and GameManager runs LevelFailed with
 * 6.0.
 */
using UnityEngine;

public class alarm : MonoBehaviour {
    GameManager gm;
    public Camera pCam;
    void Start() {
        gm = FindObjectOfType<GameManager>();
    }

    void OnTriggerEnter(Collider col) {
        if (col.gameObject.tag == "Enemy") {

            col.gameObject.GetComponent<EnemyAI>().presAlarm();
            gm.alarmSound.SetActive(true);

            pCam.gameObject.SetActive(false);
            col.gameObject.transform.GetChild(0).gameObject.SetActive(true);
            gm.inGame.SetActive(false);
            gm.StartCoroutine("LevelFailed", 6.0f);
        }
    }
}
