/*
 * When the player enters this trigger, hides the gameplay UI, shows the popup and sets
 * Time.timeScale to the given value.
 */
using UnityEngine;

public class PopupScript : MonoBehaviour {

	public GameObject gameplayUI;
	public GameObject popup;
	public float timeScale;
	public bool disableTrigger = true;

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.CompareTag("Player"))
		{
			ActivatePopup();
			// Deactivates the trigger when disableTrigger is true, so it fires once.
			gameObject.SetActive(!disableTrigger);

		}
	
	}

	public void ActivatePopup()
	{
		gameplayUI.SetActive(false);
		popup.SetActive(true);
		Time.timeScale = timeScale;
	}
}
