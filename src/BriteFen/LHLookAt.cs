/*
 * Turns this object every frame to face a target, yawing only. The saved level number picks the
 * target: the object named EndPoint up to level 8, otherwise the car, which levels 9 and 10 swap
 * for EndPoint once the car's first child is active.
 */
using UnityEngine;

namespace BriteFen
{
    public class LHLookAt : MonoBehaviour
    {
        public Transform lookAtObject;

        public GameObject car;
        
        // Use this for initialization
        void Start()
        {

     
            if(PlayerPrefs.GetInt("LevelSelected" , 1) <= 8)
            {
                lookAtObject = GameObject.Find("EndPoint").transform;
            }
            else
            {
                lookAtObject = car.transform;
            }

        }

        public void Update()
        {

            if (PlayerPrefs.GetInt("LevelSelected", 1) == 9 || PlayerPrefs.GetInt("LevelSelected", 1) == 10)
            {

                if (car.transform.GetChild(0).gameObject.activeSelf)
                {
                    lookAtObject = GameObject.Find("EndPoint").transform;
                }
            }


            transform.LookAt(lookAtObject);
     
            Vector3 eulerRotation = transform.rotation.eulerAngles;

            // Dropping pitch and roll keeps the object upright while it turns toward the target.
            eulerRotation.x = 0f;
            eulerRotation.z = 0f;

            transform.rotation = Quaternion.Euler(eulerRotation);

        }

    }
}
