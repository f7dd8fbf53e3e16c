/*
 * Drives the end-of-game menu. LoadEndMenu almost stops game time, shows the pause canvas and
 * hides the other controls. On its first call for this instance it also asks the Settings-tagged
 * object's AdmobService for an interstitial. The settings buttons switch between the main and
 * settings panels and set a quality level with a matching shader LOD cap. Restart and ExitGame
 * restore normal time before loading another scene; ExitGame saves through Management first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndMenu : MonoBehaviour
{
    public GameObject pauseCanvas;
    public GameObject mainmenu;
    public GameObject loadingCanvas;
    public GameObject myEtcControls;
    public GameObject settingsMenu;
    public Text pageText;
    public AudioSource audSource;
    public AudioClip clickSound;

    /// <summary>
    /// Cleared on the first LoadEndMenu call, so an ad is requested at most once per instance.
    /// </summary>
    bool showAD =true;


    public void LoadEndMenu()
    {
        // Time.timeScale carries over into later scenes, so Restart and ExitGame must set it back
        // to 1.
        Time.timeScale = 0.00001f;
        pauseCanvas.SetActive(true);
        myEtcControls.SetActive(false);

        if (showAD)
        {
            showAD = false;
            GameObject settings = GameObject.FindGameObjectWithTag("Settings");
            if (settings != null)
            {
                AdmobService adService = settings.GetComponent<AdmobService>();
                adService.showInterstitial();
            }
        }
    }

    public void LoadSettingsMenu()
    {
        settingsMenu.SetActive(true);
        mainmenu.SetActive(false);
        audSource.PlayOneShot(clickSound);
    }

    public void ExitSettingsMenu()
    {
        mainmenu.SetActive(true);
        settingsMenu.SetActive(false);
        audSource.PlayOneShot(clickSound);
    }

    public void SetLowGraphics()
    {
        // Quality levels 0, 1 and 2 index the project's quality list in order and pair with LOD
        // caps 200, 300 and 500.
        QualitySettings.SetQualityLevel(0, true);
        Shader.globalMaximumLOD = 200;
        settingsMenu.SetActive(false);
        mainmenu.SetActive(true);
        audSource.PlayOneShot(clickSound);
    }

    public void SetMidGraphics()
    {
        QualitySettings.SetQualityLevel(1, true);
        Shader.globalMaximumLOD = 300;
        settingsMenu.SetActive(false);
        mainmenu.SetActive(true);
        audSource.PlayOneShot(clickSound);
    }

    public void SetHighGraphics()
    {
        QualitySettings.SetQualityLevel(2, true);
        Shader.globalMaximumLOD = 500;
        settingsMenu.SetActive(false);
        mainmenu.SetActive(true);
        audSource.PlayOneShot(clickSound);
    }

    public void Restart()
    {
        pauseCanvas.SetActive(false);
        SceneManager.LoadScene("Level_1");
        Time.timeScale = 1;
        audSource.PlayOneShot(clickSound);
    }

    public void ExitGame()
    {
        // Needs an object tagged Management that has a Management component; without one this line
        // throws, and time is not restored.
        GameObject.FindGameObjectWithTag("Management").GetComponent<Management>().Save();
        Time.timeScale = 1;
        audSource.PlayOneShot(clickSound);
        StartCoroutine(ExitRoutine());
    }

    IEnumerator ExitRoutine()
    {
        // The Eyes component is searched for under this object's parent; CloseEyes runs before the
        // scene load starts.
        transform.parent.GetComponentInChildren<Eyes>().CloseEyes();
        SceneManager.LoadScene("MainMenu");
        yield return null;
    }

}
