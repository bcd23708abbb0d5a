/*
 * Turns this object horizontally toward the first "Enemy"-tagged object. Enemies whose Animator
 * "Dead" flag is set lose the tag, and the last target stays when none remain.
 */
using UnityEngine;

public class ArrowLook : MonoBehaviour {

    public Transform lookAtObject;

    // Update is called once per frame
    void Update() {
        if (GameObject.FindGameObjectWithTag("Enemy")) {
            if (GameObject.FindGameObjectWithTag("Enemy").GetComponent<Animator>().GetBool("Dead")) {
                GameObject.FindGameObjectWithTag("Enemy").tag = "Untagged";
            }

            if (GameObject.FindGameObjectWithTag("Enemy")) {
                lookAtObject = GameObject.FindGameObjectWithTag("Enemy").transform;
            }
        }
        transform.LookAt(lookAtObject);

        // Keeps only yaw so the arrow stays level whatever the target's height.
        Vector3 rotationEuler = transform.rotation.eulerAngles;
        rotationEuler.x = 0f;
        rotationEuler.z = 0f;
        transform.rotation = Quaternion.Euler(rotationEuler);
    }
}
