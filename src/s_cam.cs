/*
 * A "bullet" entering the trigger stops the camera's sweep and hides its cone and cam objects;
 * nothing here turns them back on.
 */
using UnityEngine;

public class s_cam : MonoBehaviour {

    public GameObject cone;
    public GameObject cam;

    void OnTriggerEnter(Collider col) {
        print("trigger");
        if (col.gameObject.tag == "bullet") {
            gameObject.GetComponent<CameraRotateLeftRight>().rotationSpeed = 0;
            cone.SetActive(false);
            cam.SetActive(false);

        }
    }
}
