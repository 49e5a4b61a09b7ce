using UnityEngine;

public class OptionButtonController : MonoBehaviour
{
    [SerializeField]
    public GameObject pausePanel;

    /// <summary>
    /// This toggles the panel, so the same button both opens and closes it. Closing resumes the
    /// game as the panel's own resume button does.
    /// </summary>
    public void EnablePausePanel()
    {
        if(pausePanel.activeSelf == false)
        {
            pausePanel.SetActive(true);
        }
        else
        {
            pausePanel.GetComponent<PauseButtonGroupController>().DisableSelf();
        }
    }
}
