/*
 * Keeps a single static GameManager that owns the loaded save data, the last played level and the
 * main mixer volume. Awake keeps the first instance and loads the save from a JSON file in the
 * persistent data path, writing a fresh file if none exists; any later duplicate destroys its own
 * GameObject. Start then initializes the UI and loads the level-select scene. Other scripts change
 * currentLoadedSave directly and call SaveGame to write it back. ResetGame loads scene 0 and
 * clears the static instance so that a new GameManager can take its place.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class GameManager : MonoBehaviour
{

  /// <summary>
  /// Backing field for Instance; it is null until the first Awake runs, and null again after
  /// ResetGame.
  /// </summary>
  private static GameManager instance;
  [SerializeField] private string LevelSelectString;
  [SerializeField] private string TutorialString;

  public static GameManager Instance { 
    get
    {
      return instance;
    }
  }

  [SerializeField] private LevelManager.LevelName lastPlayedLevel;
  public bool hasTraversedLevelThisSession = false;

  public void SetLastPlayedLevel(LevelManager.LevelName lastPlayedLevelName)
  {
    lastPlayedLevel = lastPlayedLevelName;
    // Set on every call, so callers can tell that a level was entered in this run; lastPlayedLevel
    // alone can also hold an inspector value.
    hasTraversedLevelThisSession = true;
  }

  public LevelManager.LevelName GetLastPlayedLevel()
  {
    return lastPlayedLevel;
  }


  public SaveGame currentLoadedSave = new SaveGame();

  private void Awake()
  {
    if (instance == null)
    {
      instance = this;
      LoadGame();
    }
    else
    {
      Destroy(gameObject);
    }
  }

  [SerializeField] private AudioMixer mainAudioMixer;

  private void Start()
  {
    UIManager.Instance.Initialize();
    SceneManager.LoadScene(LevelSelectString);
  }

  private void Update(){
  }

  public void SaveGame()
  {
    string jsonSaveGameString = JsonUtility.ToJson(currentLoadedSave);
    Debug.Log("save: " + jsonSaveGameString);
    // The same file name is built again in LoadGame, so the two must stay in step.
    File.WriteAllText(Path.Combine(Application.persistentDataPath, "DoNoEvilSave.json"), jsonSaveGameString);
  }

  public void LoadGame()
  {
    if (File.Exists(Path.Combine(Application.persistentDataPath, "DoNoEvilSave.json")))
    {
      string loadedJsonString = File.ReadAllText(Path.Combine(Application.persistentDataPath, "DoNoEvilSave.json"));
      currentLoadedSave = JsonUtility.FromJson<SaveGame>(loadedJsonString);
      Debug.Log("Loading from file: " + loadedJsonString + "; level2?: " + currentLoadedSave.isLevel2Unlocked + ", level3?: " + currentLoadedSave.isLevel3Unlocked);
    }
    else
    {
      Debug.LogWarning("No previous save file was found at " + Application.persistentDataPath);
      // With no file, the game starts from defaults and writes them at once, so the next launch
      // finds a file.
      currentLoadedSave = new SaveGame();
      SaveGame();
    }
  }

  public void ResetGame()
  {
    SceneManager.LoadScene(0);
    Destroy(this.gameObject);
    // Clearing the static reference lets the next GameManager's Awake accept itself as the
    // instance.
    instance = null;
  }

  public void SetMainVolume(float volume)
  {
    // Maps a 0..1 slider value linearly onto -80..20 for the mixer, with t clamped by Lerp: 0
    // gives -80, 0.75 gives -5, and 1 gives 20.
    float audiomixerVol = Mathf.Lerp(-80f, 20f, volume);
    mainAudioMixer.SetFloat("Main_Volume", audiomixerVol);
  }
}
