/*
 * A pause menu: enabling it turns off touch input and sets time scale to zero, and closing it or
 * returning to the title undoes both.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseButtonGroupController : MonoBehaviour
{
    public GameObject optionsPanel = null;
    public string mainMenuSceneName = null;

    public void DisableSelf()
    {
        gameObject.SetActive(false);
        InputManager.Instance.EnableTouchInput();
        Time.timeScale = 1;
    }

    public void EnableOptions ()
    {
        optionsPanel.gameObject.SetActive(true);
        // Deactivating the menu here does not unpause, so the game stays frozen while options are
        // open.
        gameObject.SetActive(false);
    }

    public void ReturnToTitle ()
    {
        gameObject.SetActive(false);
        InputManager.Instance.EnableTouchInput();
        // Time scale is global and survives scene loads, so it is restored before the title scene
        // loads.
        Time.timeScale = 1;
        SceneManager.LoadScene(mainMenuSceneName);
    }

    public void QuitApplication()
    {
        Application.Quit();
    }

    private void OnEnable()
    {
        InputManager.Instance.DisableTouchInput();
        Time.timeScale = 0;
    }

}
