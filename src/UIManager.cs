/*
 * UI button and key handlers for pausing, replaying, quitting and opening links. Pausing works
 * through the time scale.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
    [SerializeField] private GameObject _ingameUI;
    [SerializeField] private GameObject _pauseScreen;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            TogglePause();
        }
    }

    public void PlayAgain()
    {
        // Reloading the scene by name resets the world; PlayerMotor.Start then restores the time
        // scale.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void TogglePause()
    {
        // Only exactly 1 pauses; any other scale, including 0, becomes 1.
        Time.timeScale = Time.timeScale == 1 ? 0 : 1;
        _ingameUI.SetActive(Time.timeScale != 0);
        _pauseScreen.SetActive(Time.timeScale == 0);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }
}
