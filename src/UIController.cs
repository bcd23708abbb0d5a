/*
 * Holds a static backFromGame flag and helpText1, which Level fills with a hidden object.
 */
using UnityEngine;

public class UIController : MonoBehaviour {
    public static bool backFromGame;
    public GameObject helpText1;
}
