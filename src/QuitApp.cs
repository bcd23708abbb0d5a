/*
 * Opens an exit popup with an interstitial ad when Escape is released twice within 0.3 seconds,
 * pausing time until ExitNo resumes it or ExitYes quits.
 */
using UnityEngine;

public class QuitApp : MonoBehaviour
{

    private static QuitApp instance;
    private uint exitCount;
    public GameObject ExitPopup;

    /// <summary>
    /// Interstitial index passed to ConsoliAds when the popup opens; set in the Inspector.
    /// </summary>
    [SerializeField]
    int AdIndex = 1;

    void Start()
    {
        // Only the first instance is kept across scenes; a later copy hands it this scene's popup
        // and stops reacting itself, so one prompt shows.
        if (!instance)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            instance.ExitPopup = ExitPopup;
            enabled = false;
        }
    }
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            exitCount++;
            // The first press schedules the reset. A second press before it runs brings exitCount
            // to 2, while a press after 0.3 s starts counting again from 1.
            if (!IsInvoking("disableDoubleClick"))
            {
                Invoke("disableDoubleClick", 0.3f);
            }
        }

        if (exitCount == 2)
        {
            ShowQuitPanel();
            CancelInvoke("disableDoubleClick");
            Time.timeScale = 0;
        }
    }

    public void ShowQuitPanel()
    {
        ExitPopup.SetActive(true);
        exitCount = 0;
        ConsoliAds.Instance.ShowInterstitial(AdIndex);
    }
    public void ChangeToGamePlay()
    {
        Application.LoadLevel("GamePlay");
    }
    public void ExitYes()
    {
        Application.Quit();
    }
    public void ExitNo()
    {
        Time.timeScale = 1;
        ExitPopup.SetActive(false);
    }

    void disableDoubleClick()
    {
        exitCount = 0;
    }
}
