/*
 * Saves and loads games through PlayerPrefs. A 22-slot save map is stored as JSON under one key,
 * and each saved game model is stored as a string under its slot's filename. Autosave and
 * Quicksave fill slots 20 and 21 from the current GameContext, serialize the model and then store
 * the updated map. Loading builds the model from the stored string and switches to the game scene
 * with the loader shown. The file-system helpers build paths under persistentDataPath/saves.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameStateController : MonoBehaviour
{
    private static string SAVE_EXTENSION = ".json";
    private static string SAVE_MAP_FILE = "save_map.json";
    private static string SAVE_MAP_KEY = "save_map";
    /// <summary>
    /// These two values are indices into the save map, and they fall within the 22 slots that
    /// GetSaveMap guarantees.
    /// </summary>
    public static int AUTOSAVE_KEY = 20;
    public static int QUICKSAVE_KEY = 21;

    public LoaderController loaderController;

    /// <summary>
    /// The directory is created whenever it is missing, each time the path is read.
    /// </summary>
    private static string saveDirectory {
        get {
            string root = Application.persistentDataPath + "/saves/";
            if (!System.IO.Directory.Exists(root)) {
                System.IO.Directory.CreateDirectory(root);
            }
            return root;
        }
    }

    internal static bool CanWeLoad() {
        List<Save> saveCollection = GetSaveMap();
        return saveCollection.Find(s => s.IsUsed) != null;
    }

    public static List<Save> GetSaveMap() {
        List<Save> saveCollection = null;
        if (PlayerPrefs.HasKey(SAVE_MAP_KEY))
        {
            var json = LoadDataFromPlayerPrefs(SAVE_MAP_KEY);
            saveCollection = JsonConvert.DeserializeObject<List<Save>>(json);
            // A stored map that is shorter than 22 slots is padded. Each new Save gets the current
            // count as its index, so a 20-slot map gains slots 20 and 21. The padding is not
            // written back here.
            while (saveCollection.Count < 22)
            {
                saveCollection.Add(new Save(saveCollection.Count));
            }
        }
        // When the key is missing, 22 new slots are created and stored at once.
        if (saveCollection == null)
        {
            saveCollection = new List<Save>();
            for (int i = 0; i < 22; i++)
            {
                saveCollection.Add(new Save(i));
            }
            UpdateSaveMap(saveCollection);
        }
        return saveCollection;
    }

    public static void UpdateSaveMap(List<Save> map) {
        // Sort reorders the caller's list in place, and that list can be the one cached in
        // SaveLoadController.saveCollection.
        map.Sort();
        var saveMap = JsonConvert.SerializeObject(map);
        SaveToPlayerPrefs(SAVE_MAP_KEY, saveMap);
    }

    public static void LoadGame(SaveContext save) {
        ActivateLoader(false);
        // The slot's Filename is the PlayerPrefs key that holds the serialized model.
        GameModelProvider.IstantiateWith(LoadDataFromPlayerPrefs(save.Filename));
        MainController.SwitchScene("Game Scene");
    }

    internal static void Quickload()
    {
        // The cached slot list is reused, and the stored map is read only if nothing is cached.
        if (SaveLoadController.saveCollection == null)
        {
            SaveLoadController.saveCollection = GetSaveMap();
        }
        SaveContext save = new SaveContext(SaveLoadController.saveCollection[QUICKSAVE_KEY]);
        // Quickload does nothing if the quicksave slot is empty.
        if (save.IsUsed)
        {
            LoadGame(save);
        }
    }

    public static void DeleteSave(SaveContext save)
    {
        // Only the model data is deleted. The slot's entry in the save map is not changed here.
        PlayerPrefs.DeleteKey(save.Filename);
    }

    private static string LoadSaveFromFileSystem(string saveName)
    {
        return System.IO.File.ReadAllText(saveDirectory + saveName + SAVE_EXTENSION);
    }

    private static void SaveToFileSystem(string save, string data)
    {
        System.IO.File.WriteAllText(saveDirectory + save + SAVE_EXTENSION, data);
    }

    private static void DeleteSaveFromFileSystem(string save)
    {
        System.IO.File.Delete(GameStateController.saveDirectory + save + GameStateController.SAVE_EXTENSION);
    }

    private static string LoadDataFromPlayerPrefs(string key)
    {
        // A missing key returns an empty string.
        return PlayerPrefs.GetString(key, String.Empty);
    }

    private static void SaveToPlayerPrefs(string key, string data)
    {
        PlayerPrefs.SetString(key, data);
        // Every write is followed by a Save call, which flushes PlayerPrefs.
        PlayerPrefs.Save();
    }

    public static void Autosave() {
        List<Save> saveCollection = SaveLoadController.saveCollection;
        if (saveCollection == null) {
            saveCollection = GetSaveMap();
            SaveLoadController.saveCollection = saveCollection;
        }
        SaveContext save = new SaveContext(saveCollection[AUTOSAVE_KEY]);
        GameContext gc = GameContext.Current;
        save.IsUsed = true;
        save.SaveDateTime = DateTime.Now;
        save.Name = "ui_autosave";
        save.Population = gc.Population;
        save.Turn = gc.Turn;
        save.SocialIconID = gc.SocialIcon;
        // Exactly four selected bonuses are expected. Any other count is only logged, and if there
        // are more than four, the extra ones are ignored.
        List<StartBonusContext> startBobus = new List<StartBonusContext>(gc.Bonuses.Values).FindAll((b) => b.Selected);
        if (startBobus.Count != 4)
        {
            Debug.Log("something goes wrong");
        }

        save.FirstBonusIcon = startBobus[0].IconID;
        save.SecondBonusIcon = startBobus[1].IconID;
        save.ThirdBonusIcon = startBobus[2].IconID;
        save.FourthBonusIcon = startBobus[3].IconID;
        // The filename is fixed, so each autosave overwrites the data of the previous one.
        save.Filename = "autosave";
        SaveGame(save);
        UpdateSaveMap(saveCollection);
        // The configured script function is called after the save and the map have been stored.
        GameContext.Current.Events["functions"].SafeCall(GlobalConfig.Instance.OnAutoSaveFunction);
    }

    public static void Quicksave() {
        List<Save> saveCollection = SaveLoadController.saveCollection;
        if (saveCollection == null) {
            saveCollection = GetSaveMap();
            SaveLoadController.saveCollection = saveCollection;
        }
        SaveContext save = new SaveContext(saveCollection[QUICKSAVE_KEY]);
        GameContext gc = GameContext.Current;
        save.IsUsed = true;
        save.SaveDateTime = DateTime.Now;
        save.Name = "ui_quicksave";
        save.Population = gc.Population;
        save.Turn = gc.Turn;
        save.SocialIconID = gc.SocialIcon;
        List<StartBonusContext> startBobus = new List<StartBonusContext>(gc.Bonuses.Values).FindAll((b) => b.Selected);
        if (startBobus.Count != 4) {
            Debug.Log("something goes wrong");
        }

        save.FirstBonusIcon = startBobus[0].IconID;
        save.SecondBonusIcon = startBobus[1].IconID;
        save.ThirdBonusIcon = startBobus[2].IconID;
        save.FourthBonusIcon = startBobus[3].IconID;
        save.Filename = "quicksave";
        SaveGame(save);
        UpdateSaveMap(saveCollection);
        GameContext.Current.Events["functions"].SafeCall(GlobalConfig.Instance.OnQuickSaveFunction);
    }

    public static void SaveGame(SaveContext save) {
        GC.Collect(2);
        GC.Collect(1);
        GC.Collect(0);
        GC.Collect();
        GameModelProvider.GetGameModel().AllEvents.CollectDeadEvents();
        // The serialized model replaces any data already stored under this filename.
        var data = GameModelProvider.SerializeGameModel();
        SaveToPlayerPrefs(save.Filename, data);
    }

    public static void NewGame()
    {
        // With hack set to false, the loader hides itself once the slider reaches 100%.
        ActivateLoader(false);
        GameModelProvider.InstantiateNewGame();
        MainController.SwitchScene("Game Scene");
    }

    public static void Exit() {
        // With hack set to true, the loader stays visible and allows scene activation only when
        // the slider reaches 1.
        ActivateLoader(true);
        MainController.SwitchScene("Menu Scene");
    }

    //Shows the scene's loader and adjusts it for loading
    private static void ActivateLoader(bool hack = false) {
        // A turn's autosave still waiting for the effect queue belongs to the game being left.
        EffectQueue.QueueFinished -= GameController.Autosave;
        // This needs a GameStateController in the scene, but its loader reference may be empty.
        LoaderController con = FindObjectOfType<GameStateController>().loaderController;
        if (con != null) {
            con.Hack = hack;
            con.gameObject.SetActive(true);
            // OnDestroy removes the listener that is added here.
            MainController.AddLoadingListener(con.OnLoadProgress);
        }
    }

    public void NewGameMenu()
    {
        // Starting a new game from the menu calls the configured restart script function instead
        // of calling NewGame directly.
        GameContext.Current.Events["functions"].SafeCall(GlobalConfig.Instance.GenerateScoresScreenRestart);
    }

    public void LoadGameMenu(SaveContext save)
    {
        LoadGame(save);
    }

    void OnDestroy() {
        // A missing loader registered no listener; a destroyed one still has its listener removed.
        if ((object)loaderController != null)
        {
            MainController.RemoveLoadingListener(loaderController.OnLoadProgress);
        }

    }

    public void SaveGameMenu(SaveContext save)
    {
        SaveGame(save);
    }

    public void ExitMenu()
    {
        Exit();
    }
}
