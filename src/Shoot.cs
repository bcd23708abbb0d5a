/*
 * Enemy gunfire, used only on levels 7, 8 and 10 from the "LevelSelected" pref (default 1). While
 * the in-game panel shows, the enemy is alive and the player is within stopping distance, it faces
 * the player. It fires when the forward ray hits the player and the shot timer is ready, and the
 * last bullet is steered every frame along the enemy's forward.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shoot : MonoBehaviour {
    bool flag;
    Animator animator;
    NavMeshAgent nma;
    public GameObject bullet;
    public GameObject prefab;
    public GameObject pos;
    public GameObject ingame;
    public GameObject player;
    bool shooted;
    bool dead;
    public GameObject sound;
    RaycastHit hit;
    Vector3 fwd;
    bool playerInSight;

    int timer;

    // Use this for initialization
    void Start() {
        player = GameObject.FindWithTag("Player");
        animator = GetComponent<Animator>();
        nma = GetComponent<NavMeshAgent>();
        ingame = FindObjectOfType<Canvas>().transform.GetChild(0).gameObject;
        GetComponent<EnemyAI>().player = player;
        timer = 0;
        // time() adds one every 1.5 s from the start, so the first shot can come at 3 s; since
        // startShoot resets timer to 0, later shots are at least 4.5 s apart.
        InvokeRepeating("time", 0, 1.5f);
    }
    void time() {
        timer++;
    }
    // Update is called once per frame
    void Update() {
        fwd = transform.TransformDirection(Vector3.forward);

        // playerInSight is refreshed every frame, so startShoot only fires while the player is
        // straight ahead of pos within 1000 units.
        bool hasHit = Physics.Raycast(pos.transform.position, fwd, out hit, 1000);
        Debug.DrawRay(pos.transform.position, fwd, Color.red);
        if (hasHit) {
            print("ray cast collider = " + hit.collider.gameObject.tag + hit.collider.gameObject.name);
            if (hit.collider.gameObject.tag == "Player")
                playerInSight = true;
            else
                playerInSight = false;
        } else
            playerInSight = false;



        if (ingame.activeSelf) {
            dead = GetComponent<EnemyAI>().isDead;
            print(dead);
            if (PlayerPrefs.GetInt("LevelSelected", 1) == 7 || PlayerPrefs.GetInt("LevelSelected", 1) == 8 || PlayerPrefs.GetInt("LevelSelected", 1) == 10) {
                if (Vector3.Distance(player.transform.position, transform.position) <= nma.stoppingDistance && !dead) {
                    transform.LookAt(player.transform);
                    if (timer >= 3) { 
                        startShoot();
                    }
                }


                // The Unity null check turns false once the bullet is destroyed 2 s after firing.
                // Until then its velocity follows the enemy's current facing at 40 units per
                // second.
                if (prefab)
                    prefab.GetComponent<Rigidbody>().velocity = fwd * 40;
            }
        }
    }

    public void startShoot() {
        if (playerInSight) {
            if (GetComponent<HealthManager>().health > 0) {
                animator.SetBool("Shooting", true);
                sound.GetComponent<AudioSource>().Play();

                prefab = Instantiate(bullet, pos.transform.position, pos.transform.rotation) as GameObject;
                Destroy(prefab, 2);

                timer = 0;
            }
        } else
            animator.SetBool("Shooting", false);
    }
}
