/*
 * Each time the object is enabled, waits time seconds, then destroys it or, if destroy is false,
 * only deactivates it so a later enable restarts the wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DisableMe : MonoBehaviour
{
    public bool destroy;
    public float time;
    // Use this for initialization
    void Start()
    {

    }
    void OnEnable()
    {
        StartCoroutine(Disable());
    }
    // Update is called once per frame
    void Update()
    {

    }
    IEnumerator Disable()
    {
        yield return new WaitForSeconds(time);
        if (destroy)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
