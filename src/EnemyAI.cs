/*
 * Drives one enemy: on some selected levels it closes in and punches the player, it takes damage,
 * and on death it updates the game manager's kill count and shuts itself down. Start caches the
 * player, manager and components that Update and GetHit use later. Update sets the fight stance
 * from the NavMeshAgent's remaining distance and starts or stops the self-restarting StartPunching
 * coroutine by name. Each GetHit with health left subtracts 50. Once health is at or below zero,
 * the kill is counted once, guarded by isDead, and EndPoint may be revealed when every level enemy
 * is defeated.
 */
using UnityEngine;
using System.Collections;

public class EnemyAI : MonoBehaviour {
    /// <summary>
    /// After the explicit -1, ThisEnemyKilled and NumberOfEnemies take the values 0 and 1.
    /// </summary>
    public enum EnableAfter { AllEnemiesKilled = -1, ThisEnemyKilled, NumberOfEnemies };

    private GameManager gameManager;
    public GameObject player;

    public bool hitting;
    public bool playerDetected = true;
    public GameObject bloodParticle;
    public GameObject forearm, head, s_cam;
    public bool isDead = false;
    /// <summary>
    /// Delay before each Punch and before each HitStick trigger, so one punch cycle lasts twice
    /// this, 2 seconds at the default.
    /// </summary>
    public float reHitTime = 1f;
    public bool canBeHit = true;

    public GameObject[] instantiateObject;
    public EnableAfter[] instantiateAfter;
    public int[] numberOfEnemies1;

    public GameObject[] enableObject;
    public EnableAfter[] enableAfter;
    public int[] numberOfEnemies2;

    public bool updateArrow;
    public EnableAfter updateAfter;
    public int numberOfEnemies3;

    NavMeshAgent nma;
    Animator animator;
    HealthManager hm;
    bool inFightingStance;

    public AudioClip[] getHitAudio;

    void Start () {
        player = GameObject.FindWithTag ("Player");
        gameManager = FindObjectOfType<GameManager> ();
        nma = GetComponent<NavMeshAgent> ();
        animator = GetComponent<Animator> ();
        hm = GetComponent<HealthManager> ();
        s_cam = GameObject.Find ("sides01");
    }

    void Update () {
        // In scene index 0, detection alone fails the level: the ambience switches and the
        // manager's LevelFailed coroutine is started with a 3-second argument.
        if (Application.loadedLevel == 0 && playerDetected && !gameManager.ended) {
            print ("2");
            gameManager.gameplayAmbience1.SetActive (false);
            gameManager.gameplayAmbience2.SetActive (true);
            gameManager.StartCoroutine ("LevelFailed", 3.0f);
        }
        // Chasing and punching run only when the stored level is 2, 5 or 9; with nothing stored,
        // PlayerPrefs returns 1 and this block is skipped.
        if (PlayerPrefs.GetInt ("LevelSelected", 1) == 2 || PlayerPrefs.GetInt ("LevelSelected", 1) == 5 || PlayerPrefs.GetInt ("LevelSelected", 1) == 9) {
            if (gameObject.name == "Patient(Clone)") {
                return;
            }
            // Within stopping distance the enemy takes its stance and punches; beyond it the
            // stance and the punch loop are dropped.
            if (nma.remainingDistance <= nma.stoppingDistance && playerDetected) {
                animator.SetBool ("FightStance", true);
                // StartPunching restarts itself by name, so it is started only once while in reach
                // and stopped by name once out of reach; a second start would run a parallel loop.
                if (!inFightingStance) {
                    StartCoroutine ("StartPunching");
                    inFightingStance = true;
                }
            } else if (nma.remainingDistance > nma.stoppingDistance && playerDetected) {
                animator.SetBool ("FightStance", false);
                StopCoroutine ("StartPunching");
                inFightingStance = false;
            }
        }
    }

    /// <summary>
    /// Makes canBeHit false for 0.4 seconds; the CanBeHit coroutine then sets it back.
    /// </summary>
    public void SetCanBeHit () {
        canBeHit = false;
        StartCoroutine ("CanBeHit");
    }

    IEnumerator CanBeHit () {
        yield return new WaitForSeconds (0.4f);
        canBeHit = true;
    }

    IEnumerator StartPunching () {
        // Player health is checked only at the start of each cycle, so no new cycle starts once it
        // reaches zero.
        if (player.GetComponent<HealthManager> ().health > 0) {
            yield return new WaitForSeconds (reHitTime);
            animator.SetTrigger ("Punch");
            yield return new WaitForSeconds (reHitTime);
            animator.SetTrigger ("HitStick");
            // Restarting by name lets StopCoroutine("StartPunching") in Update and GetHit halt the
            // chain.
            StartCoroutine ("StartPunching");
        }
    }

	IEnumerator StartShooting () {
		if (player.GetComponent<HealthManager> ().health > 0) {
			yield return new WaitForSeconds (reHitTime);
			animator.SetTrigger ("Punch");
			yield return new WaitForSeconds (reHitTime);
			animator.SetTrigger ("HitStick");
			// Restarted through an IEnumerator instead of by name, so a StopCoroutine call that
			// uses the name does not stop it.
			StartCoroutine (StartShooting ());
		}
	}

    /// <summary>
    /// Every 4 seconds it fires GetHit and removes 50 health, restarting itself with no exit
    /// condition.
    /// </summary>
    IEnumerator StartGettingHit () {
        yield return new WaitForSeconds (4f);
        animator.SetTrigger ("GetHit");

        if (GetComponent<HealthManager> ().health > 0) {
            GetComponent<HealthManager> ().health -= 50;
        }
        if (GetComponent<HealthManager> ().health <= 0) {
            animator.SetBool ("Dead", true);
        }

        StartCoroutine (StartGettingHit ());
    }

    /// <summary>
    /// hitting stays true for 1.5 seconds, then SetHittingFalse clears it.
    /// </summary>
    public void SetHittingTrue () {
        hitting = true;
        Debug.Log ("SetHitting");
        StartCoroutine (SetHittingFalse ());
    }

    IEnumerator SetHittingFalse () {
        yield return new WaitForSeconds (1.5f);
        hitting = false;
    }

    public void presAlarm () {
        animator.SetBool ("FightStance", false);
        animator.SetBool ("Crouch", false);
        animator.SetBool ("alarm", true);
    }

    public void GetHit () {
        hitting = false;
        animator.SetTrigger ("GetHit");

        if (hm.health > 0) {
			if (PlayerPrefs.GetInt ("LevelSelected", 1) == 9 || PlayerPrefs.GetInt ("LevelSelected", 1) == 10) {
				// Levels 9 and 10 spawn one particle 0.8 units up; other levels spawn two at 1.5
				// units.
				Instantiate (bloodParticle, new Vector3 (transform.position.x + 0.007f, transform.position.y + 0.8f, transform.position.z - 0.13f), Quaternion.identity);
			} else {
				Instantiate (bloodParticle, new Vector3 (transform.position.x + 0.007f, transform.position.y + 1.5f, transform.position.z - 0.13f), Quaternion.identity);
				Instantiate (bloodParticle, new Vector3 (transform.position.x + 0.007f, transform.position.y + 1.5f, transform.position.z - 0.13f), Quaternion.identity);
			}
            hm.health -= 50;
            // The integer Random.Range excludes its upper bound, so any clip index from 0 to
            // Length-1 can be picked.
            GetComponent<AudioSource> ().PlayOneShot (getHitAudio [Random.Range (0, getHitAudio.Length)]);
        }
        // From 100 health, the second hit leaves 0 and enters this branch; later calls enter it
        // too, but isDead keeps the kill from being counted again.
        if (hm.health <= 0) {
			if (PlayerPrefs.GetInt ("LevelSelected", 1) == 1 || PlayerPrefs.GetInt ("LevelSelected", 1) == 3 || PlayerPrefs.GetInt ("LevelSelected", 1) == 4 || PlayerPrefs.GetInt ("LevelSelected", 1) == 6) {
				head.SetActive (false);
			}
            StopCoroutine ("StartPunching");
            hitting = false;
            if (!isDead) {
                isDead = true;
                gameManager.enemiesDefeated++;
                print ("total " + gameManager.levelEnemies + "Dead " + gameManager.enemiesDefeated);
                Destroy (gameObject, 6f);
                if (gameManager.levelEnemies == gameManager.enemiesDefeated) {
                    if (PlayerPrefs.GetInt ("LevelSelected", 1) == 5) {
                        print ("5");
                    } else {
                        player = GameObject.FindWithTag ("Player");
                        print ("Success");
                        // Swaps which of the player's first two children is active.
                        player.transform.GetChild (1).gameObject.SetActive (false);
                        player.transform.GetChild (0).gameObject.SetActive (true);
                        gameManager.EndPoint.SetActive (true);
                    }
                }
            }
            forearm.GetComponent<BoxCollider> ().enabled = false;
            forearm.GetComponent<HitCheck> ().enabled = false;
            player = GameObject.FindWithTag ("Player");
            // The death animation is set only if the player's own Animator is not marked Dead.
            if (!player.GetComponent<Animator> ().GetBool ("Dead")) {
                animator.SetBool ("Dead", true);
            }
            GetComponent<UnityStandardAssets.Characters.ThirdPerson.AICharacterControl> ().enabled = false;
            GetComponent<NavMeshAgent> ().speed = 0;
            GetComponent<CapsuleCollider> ().enabled = false;
            // Disabling this component stops Update from running on the dead enemy.
            GetComponent<EnemyAI> ().enabled = false;
        }
    }
}
