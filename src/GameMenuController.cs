/*
 * Runs the in-game menu dialog. Show turns on the canvas and refreshes the Load button,
 * ShowInQueue passes the menu to DialogCoroutine, and ShowScoresWhenExit calls a configured script
 * function on the "functions" event.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMenuController : MonoBehaviour, IDialog{

    public Canvas MenuCanvas;
    public Button LoadButton;
    public bool IsActive()
    {
        return MenuCanvas.gameObject.activeSelf;
    }
    public void Show()
    {
        MenuCanvas.gameObject.SetActive(true);
        UpdateButtons();
    }
    public void ShowInQueue()
    {
        DialogCoroutine.Run(this);
    }
    public void ShowScoresWhenExit()
    {
        GameContext.Current.Events["functions"].SafeCall(GlobalConfig.Instance.GenerateScoresScreenExit);
    }

    public void UpdateButtons()
    {
        // Load can be pressed only while at least one save slot is used.
        LoadButton.interactable = GameStateController.CanWeLoad();
    }
}
