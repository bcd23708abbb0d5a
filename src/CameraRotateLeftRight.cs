using UnityEngine;

public class CameraRotateLeftRight : MonoBehaviour {
    public float rotationSpeed = 20f;
    float angle = 45f;
    float turned;
    int direction = 1;

    /// <summary>
    /// Turns angle degrees to one side and back to the other at rotationSpeed; 0 stops it.
    /// </summary>
    void Update () {
        float step = rotationSpeed * Time.deltaTime * direction;
        transform.Rotate (0, step, 0);
        turned += step;
        if (turned >= angle || turned <= -angle) {
            direction = -direction;
        }
    }
}
