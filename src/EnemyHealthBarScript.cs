/*
 * Each physics step it scales a health bar's x axis to the root HealthManager's health relative to
 * the value read at Start. The step after the cached health reaches zero, it destroys the bar's
 * grandparent.
 */
using UnityEngine;

public class EnemyHealthBarScript : MonoBehaviour
{
    public GameObject mainCam;
    public int maxHealth;
    public int health;
    public Transform myTransform;
    public HealthManager hm;
    public Vector3 barScale;

    void Start()
    {
        myTransform = GetComponent<Transform>();
        hm = transform.root.GetComponent<HealthManager>();

        maxHealth = hm.health;
        health = hm.health;
    }

    void FixedUpdate()
    {
        if (health > 0)
        {
            if (!mainCam)
            {
                mainCam = GameObject.FindGameObjectWithTag("MainCamera");
            }

            health = hm.health;
            // The float cast avoids integer division; 50 of 100 health scales the bar to 0.5 width.
            // maxHealth must not be zero.
            barScale = new Vector3((float)health / maxHealth, 1, 1);
            myTransform.localScale = barScale;

        }
        else
        {
            // Health is refreshed only inside the positive branch, so a bar that drops to 0 shows
            // zero width for one step before this runs.
            Destroy(gameObject.transform.parent.parent.gameObject);
        }
    }
}
