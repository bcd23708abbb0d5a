using UnityEngine;

public class LoadingTimer : MonoBehaviour {

    public GameObject SoundObj;
    public AudioClip Sound;
    private AudioSource Audio;
    /// <summary>
    /// Static counter survives scene reloads, so the intro plays only on the first menu load.
    /// </summary>
    public static int iterator = 0;

    void Start() {
        if (iterator > 0) {
            ConsoliAds.Instance.ShowBanner(9);
            // Coming back from gameplay shows only the banner and skips the interstitial.
            if (!UIController.backFromGame) {
                ConsoliAds.Instance.ShowInterstitial(0);
            }
            this.gameObject.transform.parent.gameObject.SetActive(false);
        }
    }

    
    //Plays the first sound
    public void Sound1()
    {
        // Sound1 must run before Sound2 or Stop, because it is what assigns Audio.
        Audio = this.gameObject.GetComponent<AudioSource>();
        Audio.Play();
    }
    //Switches to the second sound, replacing the one currently playing
    public void Sound2()
    {
        Audio.clip = Sound;
        Audio.Play();
    }
    //Lowers the volume of the playing audio
    public void SlowVolume()
    {

        this.GetComponent<AudioSource>().volume = 0.3f;
    }
    //Stops the current audio
    public void Stop()
    {
        Audio.Stop();
    
    }
    public void CallAd()
    {

    }

    //Shows the ads, disables the intro and starts the next audio object
    public void EndAnimation()
    {
        ConsoliAds.Instance.ShowBanner(9);
        ConsoliAds.Instance.ShowInterstitial(0);

        // Hiding the parent ends the intro; the counter then makes later menu loads skip it.
        this.gameObject.transform.parent.gameObject.SetActive(false);
        SoundObj.SetActive(true);
        SoundObj.GetComponent<AudioSource>().Play();
        iterator++;
        print("MenuCall1");


    }
}
