/*
 * Drives the player character from UI button handlers and physics triggers. The handlers set
 * Animator bools to chain punch and stick combos, swap Animator controllers for sneaking and the
 * pistol, and toggle weapon objects. Shooting uses two coroutines: one delays the bullet spawn
 * that Update carries out, the other blocks repeat presses. Hits lower the HealthManager's health,
 * and at zero the GameManager's LevelFailed coroutine starts. Triggers decide level completion,
 * laser alarms and leaving the play boundary.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;


public class PlayerScript : MonoBehaviour
{
	private Animator animator;
	private HealthManager hm;
	/// <summary>
	/// Raised and lowered by SetHittingTrue and SetHittingFalse, and also cleared at the start of
	/// GetHit.
	/// </summary>
	public bool hitting;
	public GameObject bloodParticle;
	public bool weapon_knife = true;
	public GameObject bullet;
	public GameObject pos;
	public GameManager gameManager;
	public AudioClip[] getHitAudio;
	public BriteFen.LHLookAt arrow;
	/// <summary>
	/// Set by the fire coroutine and consumed by the next Update, which spawns one bullet and
	/// clears the flag.
	/// </summary>
	private bool fireBullet;
	/// <summary>
	/// Static, so the sneak toggle is shared by all instances. Start and putting the pistol away
	/// clear it, as the controller is then the normal one.
	/// </summary>
	private static bool sneak = false;
	public bool shooter;
	public GameObject prefab;
	public GameObject target;
	private Vector3 t_pos;
	/// <summary>
	/// True for 0.5 s after ShootDown accepts a shot; while it is set, further presses are ignored.
	/// </summary>
	private bool shootTime;

	public GameObject sound;

    public GameObject knife;
    public GameObject bat;
    public GameObject knifeBtn;
    public GameObject batBtn;
    public GameObject text;

    public GameObject shoot;
    public GameObject gun;
    public GameObject gunCursor;
    public GameObject cam_pos;
    public RuntimeAnimatorController pistol_control;
    /// <summary>
    /// Whether gunBtn's pistol mode is on; each call flips it.
    /// </summary>
    private bool gun_flag = false;

    public Transform origin;
    public RuntimeAnimatorController normal_control;
    public RuntimeAnimatorController sneak_control;


    // Use this for initialization
    void Start()
	{
		animator = GetComponent<Animator>();
	
		hm = GetComponent<HealthManager>();
		sneak = false;
	}

	// Update is called once per frame
	void Update()
	{

		if (fireBullet == true) {

            // The fire coroutine sets fireBullet 0.3 s after the press, so the bullet spawns
            // mid-swing. Only the newest bullet is kept in prefab, and it is destroyed after 5 s.
            prefab = Instantiate(bullet, pos.transform.position, transform.rotation) as GameObject;
            sound.GetComponent<AudioSource>().Play();
            fireBullet = false;
			Destroy (prefab, 5f);

		}
		// Every frame the latest bullet's Rigidbody velocity is reset to 40 units per second along
		// the player's current facing.
		Vector3 forward  = transform.TransformDirection (Vector3.forward);
		// Unity's bool conversion turns false once the bullet has been destroyed after its 5 s.
		if (prefab) 
		{
			prefab.GetComponent<Rigidbody> ().velocity = forward * 40;
		}

		if (Physics.Raycast (origin.transform.position, forward, 100))
		{
		}
		// Draws a one-unit ray from origin along the facing, visible in the editor's Scene view.
		Debug.DrawRay (origin.transform.position, forward, Color.red);
	}

	/// <summary>
	/// Advances the punch combo one step from the current base-layer state. Grounded,
	/// FightingStance or HitWithStick2 starts Punch, Punch leads to Punch2, and Punch2 leads to
	/// Punch3; in any other state the press does nothing.
	/// </summary>
	public void PunchDown()
	{
		if (animator.GetCurrentAnimatorStateInfo(0).IsName("Grounded") ||
		animator.GetCurrentAnimatorStateInfo(0).IsName("FightingStance") || animator.GetCurrentAnimatorStateInfo(0).IsName("HitWithStick2"))
		{
			animator.SetBool("Punch", true);
		}
		else if (animator.GetCurrentAnimatorStateInfo(0).IsName("Punch"))
		{
			animator.SetBool("Punch2", true);
		}
		else if (animator.GetCurrentAnimatorStateInfo(0).IsName("Punch2"))
		{
			animator.SetBool("Punch3", true);
		}
	}

	/// <summary>
	/// On release, clears all six combo bools, both punch and stick, so neither chain stays raised.
	/// </summary>
	public void PunchUp()
	{
		animator.SetBool("Punch", false);
		animator.SetBool("Punch2", false);
		animator.SetBool("Punch3", false);
		animator.SetBool("HitStick", false);
		animator.SetBool("HitStick2", false);
		animator.SetBool("HitStick3", false);
	}
	/// <summary>
	/// Accepts at most one shot per 0.5 s. It raises Punch for the firing animation, starts fire so
	/// the bullet is flagged 0.3 s later, and sets shootTime until shootTimer clears it.
	/// </summary>
	public void ShootDown()
	{
		if (!shootTime)
		{
			animator.SetBool("Punch", true);
			StartCoroutine("fire");
			shootTime = true;
			StartCoroutine(shootTimer());
		}

	
	}

	IEnumerator fire()
	{

		yield return new WaitForSeconds(0.3f);
		fireBullet = true;
	}
	IEnumerator shootTimer()
	{
		yield return new WaitForSeconds(0.5f);
		shootTime = false;
	}
	public void ShootUp()
	{
		animator.SetBool("Punch", false);
	}

	/// <summary>
	/// Flips sneak and loads the matching Animator controller; gunBtn's off branch also resets it
	/// to normal.
	/// </summary>
	public void Sneak()
	{
		if (!sneak)
		{
			sneak = true;
			gameObject.GetComponent<Animator>().runtimeAnimatorController = sneak_control;
		}
		else
		{
			sneak = false;
			gameObject.GetComponent<Animator>().runtimeAnimatorController = normal_control;
		}
	}
	public void SetHittingTrue()
	{
		hitting = true;
	}
	public void SetHittingFalse()
	{
		hitting = false;
	}

	/// <summary>
	/// Starts the stick attack only from Grounded, FightingStance or Punch.
	/// </summary>
	public void HitStickDown()
	{
		if (animator.GetCurrentAnimatorStateInfo(0).IsName("Grounded") ||
		animator.GetCurrentAnimatorStateInfo(0).IsName("FightingStance") || animator.GetCurrentAnimatorStateInfo(0).IsName("Punch"))
		{
			animator.SetBool("HitStick", true);
		}
	}

	public void HitStickUp()
	{
		animator.SetBool("HitStick", false);
		animator.SetBool("HitStick2", false);
		animator.SetBool("HitStick3", false);
		animator.SetBool("Punch", false);
		animator.SetBool("Punch2", false);
		animator.SetBool("Punch3", false);
	}


    /// <summary>
    /// When weapon_knife is true, the knife and its button are shown and the flag flips to false.
    /// The flag therefore names the weapon the next call will show, not the one currently held.
    /// </summary>
    public void weapon_change()
    {
        if (weapon_knife)
        {
            knife.SetActive(true);
            bat.SetActive(false);
            knifeBtn.SetActive(true);
            batBtn.SetActive(false);
            weapon_knife = false;
            // The text object is hidden only when switching to the knife; the bat branch leaves it
            // as it is.
            text.SetActive(false);
        }
        else
        {
            knife.SetActive(false);
            bat.SetActive(true);
            knifeBtn.SetActive(false);
            batBtn.SetActive(true);
            weapon_knife = true;
        }
    }

	/// <summary>
	/// Each hit taken while health is above 0 spawns blood, subtracts 50 and plays a random hurt
	/// clip. Levels 9 and 10 get one lower effect, other levels two higher ones. Starting from 100,
	/// the second hit brings health to 0 and kills.
	/// </summary>
	public void GetHit()
	{
		hitting = false;
		animator.SetTrigger("GetHit");
		if (hm.health > 0)
		{
            if (PlayerPrefs.GetInt("LevelSelected", 1) == 9 || PlayerPrefs.GetInt("LevelSelected", 1) == 10)
            {
                Instantiate(bloodParticle, new Vector3(transform.position.x + 0.007f, transform.position.y + 0.8f, transform.position.z - 0.13f), Quaternion.identity);
            }
            else
            {
                Instantiate(bloodParticle, new Vector3(transform.position.x + 0.007f, transform.position.y + 1.5f, transform.position.z - 0.13f), Quaternion.identity);
                Instantiate(bloodParticle, new Vector3(transform.position.x + 0.007f, transform.position.y + 1.5f, transform.position.z - 0.13f), Quaternion.identity);
            }
			hm.health -= 50;
			// Random.Range with int bounds excludes the maximum, so any clip index from 0 to
			// Length-1 can be picked.
			GetComponent<AudioSource>().PlayOneShot(getHitAudio[UnityEngine.Random.Range(0, getHitAudio.Length)]);
		}
		// Checked after the decrement so the killing hit itself triggers death; the ended check
		// keeps LevelFailed from starting once the level is over.
		if (hm.health <= 0 && gameManager.ended == false)
		{
			animator.SetBool("Dead", true);
            gameObject.transform.GetChild(1).gameObject.SetActive(false);
            
			
			 // Runs on the GameManager rather than on this object, with 4 s passed as the
			 // coroutine's argument.
			 gameManager.StartCoroutine("LevelFailed", 4f);
			 Debug.Log("Level Failed");
		}
	}




	/// <summary>
	/// Touching Target completes the level only when enemiesDefeated equals levelEnemies; otherwise
	/// it shows a help text. Laser sets off the alarm and fails the level after 3 s. An object
	/// named point turns on shooter.
	/// </summary>
	private void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.CompareTag("Target") && gameManager.ended == false)
		{
			if (gameManager.enemiesDefeated == gameManager.levelEnemies)
			{
				 gameManager.StartCoroutine("LevelComplete", 1f);
				 arrow.gameObject.SetActive(false);
                Debug.Log("Level Complete");
			}
            else
            {
                gameManager.UIController.GetComponent<UIController>().helpText1.SetActive(true);
            }
            
		}
		if (col.gameObject.CompareTag("Laser") && gameManager.ended == false)
		{
			gameManager.alarmSound.SetActive(true);
			gameManager.alarmLights.SetActive(true);
			 gameManager.StartCoroutine("LevelFailed", 3f); 
			Debug.Log("Level Failed");
		}
		if (col.gameObject.name == "point")
		{
			shooter = true;
		}
	}
	private void OnTriggerExit(Collider col)
	{
		// Leaving the Boundary volume fails the level unless it has already ended.
		if (col.gameObject.CompareTag("Boundary") && gameManager.ended == false)
		{
			print("3");
			gameManager.StartCoroutine("LevelFailed", 1f);
			
		}
	}



	/// <summary>
	/// Sets ambient light red, then white, one second each, and restarts itself at the end, so once
	/// started it cycles every 2 s.
	/// </summary>
	IEnumerator StartSiren()
	{
		yield return new WaitForSeconds(1f);
		RenderSettings.ambientLight = Color.red;
		yield return new WaitForSeconds(1f);
		RenderSettings.ambientLight = Color.white;
		StartCoroutine(StartSiren());
	}

	/// <summary>
	/// After 1 s spawns blood and fires the hit trigger, then 0.05 s later sets Dead; health is
	/// left unchanged and LevelFailed is not started.
	/// </summary>
	public IEnumerator EnterEyeVision()
	{
		yield return new WaitForSeconds(1f);
		Instantiate(bloodParticle, new Vector3(transform.position.x + 0.007f, transform.position.y + 1.5f, transform.position.z - 0.13f), Quaternion.identity);
		animator.SetTrigger("GetHit");
		yield return new WaitForSeconds(0.05f);
        animator.SetBool("Dead", true);
    }


    /// <summary>
    /// Turning pistol mode on shows the shoot button, gun and cursor, moves the camera anchor to an
    /// offset with its own value for level 10, and loads pistol_control. Turning it off hides them,
    /// restores the default camera offset and normal controller, and clears sneak.
    /// </summary>
    public void gunBtn()
    {
        if (gun_flag == false)
        {
            shoot.SetActive(true);
            gun.SetActive(true);
            gunCursor.SetActive(true);
            if (PlayerPrefs.GetInt("LevelSelected", 1) == 10)
            {
                cam_pos.transform.localPosition = new Vector3(-0.3f, 1.69f, 2.31f);
            }
            else
            { 
                cam_pos.transform.localPosition = new Vector3(0.36f, 1.65f, 1.16f);
            }
           
            gameObject.GetComponent<Animator>().runtimeAnimatorController = pistol_control;
            gun_flag = true;

        }
        else
        {
            shoot.SetActive(false);
            gun.SetActive(false);
            gunCursor.SetActive(false);
            cam_pos.transform.localPosition = new Vector3(0.43f, 1.372f, 0.043f);
            gameObject.GetComponent<Animator>().runtimeAnimatorController = normal_control;
            sneak = false;
            gun_flag = false;
        }
    }
}
