/*
 * Drives the main menu. At startup it picks the menu music, shows or hides the information window
 * according to config, and shows a full loader that is hidden on the next frame. A new game
 * creates a model and opens the start-bonus screen; the tutorial choice then sets IsTutorialOn
 * before the game scene is requested. Entering the game and loading a save both hide the menu
 * content, show the loader and subscribe it to MainController's loading progress. That
 * subscription is removed when this object is destroyed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    public StartLogoAnimation startLogoAnimation;
    public LoaderController loaderController;
    public StartBonusController bonusController;
    public GameObject Content;
    public Text copyrightText;

    public Canvas NotificationCanvas;
    public Canvas TutorialCanvas;

    public InformationLayout NotificationLayout;

    public Button LoadButton;

    void Awake()
    {
        startLogoAnimation.gameObject.SetActive(true);
        copyrightText.text = LocalizationManager.Get("ui_copyright") + " " + GlobalConfig.Instance.Version;
    }

    // Use this for initialization
    void Start()
    {
        if (MusicController.instance != null)
        {
            MusicController.instance.SwitchMusic("menu");
        }

        if (GlobalConfig.Instance.ShowInformationMessage)
        { 
            ShowNotification();
        }
        else
        {
            HideNotification();
        }

        // The loader is shown full and under external control for one frame only; HideLoader
        // undoes all three settings.
        loaderController.ExternalControl = true;
        loaderController.SetProgress(1);
        loaderController.gameObject.SetActive(true);

        StartCoroutine(HideLoader());

        UpdateButtons();
    }

    private IEnumerator HideLoader()
    {
        // Resumes after one frame, then hands the loader back to its own control, empty and
        // hidden.
        yield return null;

        loaderController.ExternalControl = false;
        loaderController.SetProgress(0);
        loaderController.gameObject.SetActive(false);
    }


    public void ShowNotification()
    {
        NotificationCanvas.gameObject.SetActive(true);

        NotificationLayout.Header.text = LocalizationManager.Get("ui_information_window_title");
        NotificationLayout.Message.text = LocalizationManager.Get("ui_information_window_message");
    }

    public void HideNotification()
    {
        NotificationCanvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// Кнопка Новая игра в главном меню
    /// </summary>
    public void StartNewGame()
    {
        GameModelProvider.InstantiateNewGame();
        bonusController.Show();
    }

    public void TutorialAnswer(bool showTutorial)
    {
        TutorialCanvas.gameObject.SetActive(false);

        GameModelProvider.GetGameModel().IsTutorialOn = showTutorial;
        GoToGame();
    }

    public void ShowTutorialQuestion()
    {
        // Players who have passed the tutorial are asked first. Anyone else gets the tutorial
        // switched on and goes straight to the game.
        if (GlobalState.Instance.TutorialPassed)
        {
            TutorialCanvas.gameObject.SetActive(true);
        }
        else
        {
            GameModelProvider.GetGameModel().IsTutorialOn = true;
            GoToGame();
        }
    }

    public void GoToGame()
    {
        MainController.SwitchScene("Game Scene");
        ShowLoader();
    }

    public void LoadGame(SaveContext save)
    {
        GameStateController.LoadGame(save);
        ShowLoader();
    }

    private void ShowLoader()
    {
        Content.SetActive(false);
        loaderController.gameObject.SetActive(true);
        // The listener stays registered until OnDestroy removes the same method, so ShowLoader
        // called twice adds it twice.
        MainController.AddLoadingListener(loaderController.OnLoadProgress);
    }

    void OnDestroy()
    {
        MainController.RemoveLoadingListener(loaderController.OnLoadProgress);
    }

    /// <summary>
    /// Кнопка Выйти из меню
    /// </summary>
    public void Exit()
    {
        Application.Quit();
    }


    public void UpdateButtons()
    {
        LoadButton.interactable = GameStateController.CanWeLoad();
    }
}
