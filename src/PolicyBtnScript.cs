/*
 * The button handler opens the privacy policy page in the system browser.
 */
using UnityEngine;

public class PolicyBtnScript : MonoBehaviour
{

    public void BtnClicked()
    {
        Application.OpenURL("http://www.studio-site.example/privacy.html");
    }
}
