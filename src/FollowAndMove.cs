/*
 * Walks through Targets from last to first. Each touched "Destination" trigger moves the index
 * back one and is switched off so it counts once.
 */
using UnityEngine;


public class FollowAndMove : MonoBehaviour
{

    public GameObject[] Targets;
    public float MoveSpeed = 1.0f;
    private int TargetIndex;
    // Use this for initialization
    void Start()
    {
        // Targets must not be empty; with three, the index goes 2, then 1, then stays at 0.
        TargetIndex = Targets.Length - 1;
    }

    // Update is called once per frame
    void Update()
    {

        transform.position = Vector3.MoveTowards(transform.position, Targets[TargetIndex].transform.position, Time.deltaTime * MoveSpeed);
        transform.LookAt(Targets[TargetIndex].transform);



    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Destination")
        {
            if (TargetIndex > 0)
            {
                TargetIndex--;
            }
            col.gameObject.SetActive(false);
        }
    }
}
