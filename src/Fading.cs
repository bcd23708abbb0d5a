using UnityEngine;
using UnityEngine.UI;



public class Fading : MonoBehaviour
{
    public EasyTween EasyTweenStart;

    // Use this for initialization
    void Start()
    {
        // The tween starts as soon as the object starts.
        FadeInOut();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void FadeInOut()
    {
        EasyTweenStart.OpenCloseObjectAnimation();
    }
}
