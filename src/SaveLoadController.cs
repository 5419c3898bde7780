/*
 * Runs the save and load panel. One static save list is fetched once and shared by every instance,
 * and Start turns it into one view per slot, with autosave and quicksave placed first. ShowSave
 * and ShowLoad set the mode, header and main-button action. They also show or hide the two special
 * slots, which appear only when loading and only if used. Select and UpdateButtons keep the
 * buttons in step with the chosen slot. Overwrite and delete go through a confirmation dialog
 * whose Yes button is rewired each time, and after a save or delete the list is written back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SaveLoadController : MonoBehaviour
{
    /// <summary>
    /// Static, so it is filled only on the first Awake and then kept for later panels.
    /// </summary>
    public static List<Save> saveCollection = null;

    enum SaveLoadState
    {
        Save,
        Load
    };

    private SaveLoadState State;

    public Text HeaderLabel;

    public Transform Container;

    public SaveLoadView SaveLoadPrefab;

    public SaveContext SelectedSave;

    public Button SaveLoadButton;
    public Text SaveLoadButtonLabel;

    public Button DeleteButton;

    private SaveLoadView autosaveView;
    private SaveLoadView quickSaveView;

    public GameObject ConfirmationDialog;
    public Text ConfirmationMessage;
    public Button YesButton;

    void Awake()
    {
        if (saveCollection == null)
        {
            saveCollection = GameStateController.GetSaveMap();
        }
    }

    void Start()
    {
        Container.gameObject.DeleteAllChildren();
        // Sorted before the views are built, so the view order follows the sort order of Save.
        saveCollection.Sort();

        foreach (var item in saveCollection)
        {
            var context = new SaveContext(item);
            var view = Instantiate<SaveLoadView>(SaveLoadPrefab);
            view.BindWith(context);
            view.transform.SetParent(Container);
            view.transform.localScale = Vector3.one;

            // The special views are found by comparing each save with the entries at the
            // AUTOSAVE_KEY and QUICKSAVE_KEY indices of the sorted list.
            if (item == saveCollection[GameStateController.AUTOSAVE_KEY])
            {
                autosaveView = view;
            }
            if (item == saveCollection[GameStateController.QUICKSAVE_KEY])
            {
                quickSaveView = view;
            }
        }
        
        // Moves the two special slots to the first and second positions under the container.
        autosaveView.transform.SetSiblingIndex(0);
        quickSaveView.transform.SetSiblingIndex(1);

        UpdateSpecialSaves();
    }

    /// <summary>
    /// Refreshes the two special views and shows them only in Load mode and only when they hold a
    /// save.
    /// </summary>
    private void UpdateSpecialSaves()
    {
        if (autosaveView != null)
        {
            autosaveView.MarkDirty();
            autosaveView.gameObject.SetActive(State == SaveLoadState.Load && autosaveView.GetContext().IsUsed);
        }
        if (quickSaveView != null)
        {
            quickSaveView.MarkDirty();
            quickSaveView.gameObject.SetActive(State == SaveLoadState.Load && quickSaveView.GetContext().IsUsed);
        }
    }

    public void ShowLoad()
    {
        State = SaveLoadState.Load;
        HeaderLabel.text = LocalizationManager.Get("ui_load");
        UpdateSpecialSaves();
        SaveLoadButtonLabel.text = LocalizationManager.Get("ui_load_button");
        // Clearing listeners first keeps repeated Show calls from stacking handlers on the button.
        SaveLoadButton.onClick.RemoveAllListeners();
        // The lambda reads SelectedSave when clicked, not when wired, so it loads whatever is
        // selected at that time.
        SaveLoadButton.onClick.AddListener(() => Load(SelectedSave));

        gameObject.SetActive(true);
        UpdateButtons();
    }

    public void ShowSave()
    {
        State = SaveLoadState.Save;
        UpdateSpecialSaves();
        HeaderLabel.text = LocalizationManager.Get("ui_save");
        SaveLoadButtonLabel.text = LocalizationManager.Get("ui_save_button");
        SaveLoadButton.onClick.RemoveAllListeners();
        SaveLoadButton.onClick.AddListener(() =>
        {
            // Writing into a used slot asks for confirmation first; an empty slot is written at
            // once.
            if (SelectedSave.IsUsed)
            {
                ConfirmationDialog.SetActive(true);
                ConfirmationMessage.text = LocalizationManager.Get("ui_want_to_rewrite");
                YesButton.onClick.RemoveAllListeners();
                YesButton.onClick.AddListener(() =>
                {
                    Save(SelectedSave);
                    ConfirmationDialog.SetActive(false);
                });
            }
            else
            {
                Save(SelectedSave);
            }
        });
        // The autosave and quicksave slots are hidden here, so a choice of one made for loading
        // is dropped.
        if (SelectedSave != null && (SelectedSave.Number == GameStateController.AUTOSAVE_KEY || SelectedSave.Number == GameStateController.QUICKSAVE_KEY))
        {
            Select(null);
        }

        gameObject.SetActive(true);
        UpdateButtons();
    }

    public void Select(SaveContext save)
    {
        if (SelectedSave != null)
        {
            // The old and new selections are both notified so both views redraw their selected
            // state.
            SelectedSave.NotifySubscribers();
        }
        SelectedSave = save;
        if (SelectedSave != null)
        {
            SelectedSave.NotifySubscribers();
        }

        UpdateButtons();
    }

    void UpdateButtons()
    {
        DeleteButton.interactable = SelectedSave != null && SelectedSave.IsUsed;

        // Saving is allowed into any selected slot. Loading needs a selected slot that is used.
        SaveLoadButton.interactable = SelectedSave != null && (State == SaveLoadState.Save || SelectedSave.IsUsed);
    }


    public void DeleteButtonClicked()
    {
        if (SelectedSave == null)
        {
            UpdateButtons();
            return;
        }
        
        ConfirmationMessage.text = LocalizationManager.Get("ui_want_to_delete");
        ConfirmationDialog.SetActive(true);
        YesButton.onClick.RemoveAllListeners();
        YesButton.onClick.AddListener(() =>
        {
            // Marks the slot unused and deletes it, writes the list back, and clears the
            // selection. Refreshing the special slots hides a deleted autosave or quicksave in
            // Load mode.
            SelectedSave.IsUsed = false;
            GameStateController.DeleteSave(SelectedSave);
            GameStateController.UpdateSaveMap(saveCollection);
            SelectedSave = null;
            UpdateButtons();
            UpdateSpecialSaves();
            ConfirmationDialog.SetActive(false);
        });
    }

    void Save(SaveContext save)
    {
        GameContext ctx = GameContext.Current;

        // Fills the slot's summary fields from the running game before the game itself is saved.
        save.IsUsed = true;
        save.SaveDateTime = DateTime.Now;
        save.Name = ctx.Username;
        save.Population = ctx.Population;
        save.Turn = ctx.Turn;
        save.SocialIconID = ctx.SocialIcon;

        // The four bonus icons come from the bonuses whose Selected is true, in the order Values
        // yields them; a count other than four is logged.
        var selectedBonuses = new List<StartBonusContext>(ctx.Bonuses.Values).FindAll(b => b.Selected == true);
        if (selectedBonuses.Count != 4)
        {
            Debug.Log("something goes wrong");
        }
        save.FirstBonusIcon = selectedBonuses[0].IconID;
        save.SecondBonusIcon = selectedBonuses[1].IconID;
        save.ThirdBonusIcon = selectedBonuses[2].IconID;
        save.FourthBonusIcon = selectedBonuses[3].IconID;

        GameStateController.SaveGame(save);
        // The list is written back after each save so the stored summary matches the slot.
        GameStateController.UpdateSaveMap(saveCollection);
    }

    void Load(SaveContext save)
    {
        GameStateController.LoadGame(save);
    }


}
