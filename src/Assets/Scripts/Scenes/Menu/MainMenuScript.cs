/*
 * Main menu buttons: start the main scene, switch between the main and settings panels, and quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuScript : MonoBehaviour
{
    public GameObject MainPanel;
    public GameObject SettingsPanel;

    private void Awake()
    {
        // The game stops running while the app is in the background.
        Application.runInBackground = false;
    }

    public void OnPlayClick()
    {
        SceneManager.LoadScene("MainScene");
    }

    public void OnSettingsClick()
    {
        // Exactly one of the two panels is active at a time; OnCloseSettings reverses this.
        MainPanel.SetActive(false);
        SettingsPanel.SetActive(true);
    }

    public void OnCloseSettings()
    {
        MainPanel.SetActive(true);
        SettingsPanel.SetActive(false);
    }

    public void OnExitClick()
    {
        Application.Quit();
    }
}
