/*
 * Backs the options panel: it shows or hides the delete-save dialog, replaces the save with a
 * fresh SaveGame when cleared, and stores the main volume in PlayerPrefs. At Start, it reads the
 * stored volume, defaulting to 0.75, and pushes it to GameManager's mixer and to the slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsPanelController : MonoBehaviour
{
  public GameObject deleteSaveDialog;
  public Slider volumeSlider;

  public void EnableDeleteSaveDialog()
  {
    deleteSaveDialog.SetActive(true);
  }

  public void DisableDeleteSaveDialog()
  {
    deleteSaveDialog.SetActive(false);
  }

  public void ClearSaveData()
  {
    // The empty save is written to disk at once, so the clearing persists.
    GameManager.Instance.currentLoadedSave = new SaveGame();
    GameManager.Instance.SaveGame();
  }

  public void SetAudioVolume(float newVolume)
  {
    // Only stores the value; the mixer changes through GameManager.SetMainVolume, which this
    // method does not call.
    PlayerPrefs.SetFloat("Main_Volume", newVolume);
    PlayerPrefs.Save();
  }

  public void ReadAudioVolume()
  {
    if (!PlayerPrefs.HasKey("Main_Volume"))
    {
      SetAudioVolume(0.75f);
    }
    var vol = PlayerPrefs.GetFloat("Main_Volume");
    GameManager.Instance.SetMainVolume(vol);
    volumeSlider.value = vol;
  }

  void Start()
  {
    ReadAudioVolume();
  }
}
