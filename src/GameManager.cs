using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour {
    public bool ended;
    public int levelEnemies;
    public int enemiesDefeated;
    public GameObject inGame;
    public GameObject EndPoint;
    public GameObject alarmSound;
    public GameObject alarmLights;
    public GameObject gameplayAmbience1;
    public GameObject gameplayAmbience2;
    public GameObject UIController;
    public GameObject levelFailed;
    public GameObject levelComplete;

    // Both are started by name. The level is marked ended at once, so later deaths, lasers and
    // targets start nothing; the screen shows after the delay.
    IEnumerator LevelFailed (float delay) {
        return EndLevel (levelFailed, delay);
    }

    IEnumerator LevelComplete (float delay) {
        return EndLevel (levelComplete, delay);
    }

    IEnumerator EndLevel (GameObject screen, float delay) {
        ended = true;
        yield return new WaitForSeconds (delay);
        inGame.SetActive (false);
        screen.SetActive (true);
    }
}
