/*
 * Pulses an Image's colour back and forth between two colours and, if disable is set, deactivates
 * its object after disableDelay seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class colourchange : MonoBehaviour {

	public Image image;
	public Color colorStart = Color.red;
	public Color colorEnd = Color.green;
	public float duration = 1.0F;
	public bool disable;
	public float disableDelay = 10f;

	// Use this for initialization
	void Start () 
	{
		// Replaces any Image assigned in the inspector with the one on this object.
		image = GetComponent<Image>();
		if (disable == true)
		{
			StartCoroutine(Disable());
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
			// PingPong bounces Time.time between 0 and duration, so t runs 0 to 1 and back; with
			// duration 1, t is 0.5 at both 0.5 s and 1.5 s.
			float t = Mathf.PingPong(Time.time, duration) / duration;
			image.color = Color.Lerp(colorStart, colorEnd, t);
	}
	
	IEnumerator Disable()
	{
		yield return new WaitForSeconds(disableDelay);
		gameObject.SetActive(false);
	}
}
