/*
 * Holds one character's health as a field starting at 100, which Summary reports.
 */
using UnityEngine;

public class HealthManager : MonoBehaviour {
    public int health = 100;
}
