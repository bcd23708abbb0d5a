/*
 * Moves and spins its object every frame by per-second vectors scaled by frame time. This happens
 * only while Time.timeScale is exactly 1, so any slowed or paused time halts it.
 */
using UnityEngine;

public class MoveMe : MonoBehaviour
{

	public bool translate;
	public Vector3 translation;
	public bool rotate;
	public Vector3 rotation;
	public float direction = 1.0f;
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		if (translate == true && Time.timeScale == 1.0f)
		{
			// direction scales only the z part; with translation.z 2 and direction -1 the object
			// moves back 2 units per second in local space.
			transform.Translate(translation.x * Time.deltaTime, translation.y * Time.deltaTime, translation.z * direction * Time.deltaTime);
		}

		if (rotate == true && Time.timeScale == 1.0f)
		{
			transform.Rotate(rotation.x * Time.deltaTime, rotation.y * Time.deltaTime, rotation.z * Time.deltaTime);
		}
	}
}
