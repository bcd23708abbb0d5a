// Stand-ins for the three outside packages the game uses, none of them served by a registry:
// the ConsoliAds ad service, the EasyTween tween asset and Standard Assets' AICharacterControl.
using System.Collections.Generic;
using UnityEngine;

// The ad service: shows nothing; it records and logs each ad asked for.
public class ConsoliAds
{
    public static readonly ConsoliAds Instance = new ConsoliAds();
    public readonly List<string> shown = new List<string>();

    public void ShowBanner(int index) => Show("banner " + index);
    public void ShowInterstitial(int index) => Show("interstitial " + index);

    void Show(string ad)
    {
        shown.Add(ad);
        Debug.Log("ad: " + ad);
    }
}

// The tween asset: opens or closes the object it animates, without the animation.
public class EasyTween : MonoBehaviour
{
    public GameObject animated;

    public void OpenCloseObjectAnimation() => animated.SetActive(!animated.activeSelf);
}

namespace UnityStandardAssets.Characters.ThirdPerson
{
    // The AI controller: walks its NavMeshAgent to target, without the character's animation.
    public class AICharacterControl : MonoBehaviour
    {
        public Transform target;

        void Update()
        {
            if (target)
                GetComponent<NavMeshAgent>().SetDestination(target.position);
        }
    }
}
