/*
 * Vision trigger on an enemy or a security camera. When the player enters, the player stops, the
 * in-game UI hides and the alarm sounds. A guard is placed by the player to strike it, either the
 * enemy itself or, for a camera, the guard object. GameManager then runs LevelFailed with 3.0.
 */
using UnityEngine;

public class look : MonoBehaviour {
    public GameManager GM;
    public GameObject ingame;
    public GameObject guard;
    GameObject player;

    Vector3 pos;

    void Start() {
        GM = FindObjectOfType<GameManager>();
        ingame = GM.inGame;
    }

    void OnTriggerEnter(Collider col) {
        if (col.gameObject.tag == "Player") {
            // player and pos must be set here before hit() runs, since it reads both.
            player = col.gameObject;
            ingame.SetActive(false);

            print("root = " + gameObject.transform.root.tag);
            if (gameObject.transform.root.tag == "Enemy") {
                gameObject.transform.root.GetComponent<NavMeshAgent>().speed = 0;
                gameObject.transform.root.LookAt(col.gameObject.transform.position);
            }
            gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

            pos = col.gameObject.transform.position;
            // The guard is placed half a unit past the player along world z.
            pos.z += 0.5f;

            print("root = " + gameObject.transform.root.name);

            GM.alarmSound.SetActive(true);
            col.gameObject.GetComponent<Animator>().SetFloat("Forward", 0);
            col.gameObject.transform.GetChild(1).gameObject.SetActive(false);
            print("level fail");

            hit();
            GM.StartCoroutine("LevelFailed", 3.0f);
        }
    }

    void hit() {
        if (gameObject.transform.root.tag == "Enemy") {
            print("enemy");
            gameObject.transform.root.LookAt(player.transform.position);
            gameObject.transform.root.position = pos;
            gameObject.transform.root.GetComponent<Animator>().SetBool("FightStance", true);
            gameObject.transform.root.GetComponent<Animator>().SetTrigger("HitStick");
            player.GetComponent<PlayerScript>().StartCoroutine("EnterEyeVision");
        } else if (gameObject.transform.parent.tag == "sCam") {
            print("sCam");
            guard.transform.position = pos;
            guard.SetActive(true);
            guard.transform.LookAt(player.transform.position);
            guard.GetComponent<Animator>().SetBool("FightStance", true);
            guard.transform.root.GetComponent<Animator>().SetTrigger("HitStick");
            player.GetComponent<PlayerScript>().StartCoroutine("EnterEyeVision");
        }
    }
}
