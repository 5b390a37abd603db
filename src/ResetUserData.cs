/*
 * Asks for confirmation through an immediate-mode yes/no dialog and, on yes, clears the player's
 * purchases, saved progress and preferences, then reloads the scene. OnClick only raises a flag,
 * and OnGUI draws the dialog on every GUI pass until an answer arrives.
 */
using UnityEngine;

public class ResetUserData : MonoBehaviour
{
    private bool dialogActive;
    public GameObject resetButton;

    /// <summary>
    /// The reset button starts hidden, so it appears only if other code activates it.
    /// </summary>
    public void Start()
    {
            resetButton.SetActive(false);
    }

    public void OnClick()
    {
        dialogActive = true;
    }

    void OnGUI()
    {
        if (dialogActive == true)
        {
            DialogBox.Result result =DialogBox.DrawYesNoDialog("Do you really want to reset\nthe userdata?");
           
            // Any answer closes the dialog; only YES goes on to reset.
            if (result != DialogBox.Result.NO_SELECTION)
            {
                dialogActive = false;
            }
            if (result == DialogBox.Result.YES_SELECTED)
            {
                resetGame();
            }
        }
    }

    /// <summary>
    /// Removes every listed store item, saved game state and level pack, then wipes PlayerPrefs,
    /// reloads levels and loads the current scene again, so it shows the reset game.
    /// </summary>
    private void resetGame()
    {
        // int.MaxValue is passed as the amount so the request covers any balance the player can
        // hold.
        Soomla.Store.StoreInventory.TakeItem("_1_online_game_tickets", int.MaxValue);
        Soomla.Store.StoreInventory.TakeItem("_20_online_game_tickets", int.MaxValue);
        Soomla.Store.StoreInventory.TakeItem("_50_online_game_tickets", int.MaxValue);
        Soomla.Store.StoreInventory.TakeItem("_150_online_game_tickets", int.MaxValue);
        Soomla.Store.StoreInventory.TakeItem("_500_online_game_tickets", int.MaxValue);
        Soomla.Store.StoreInventory.TakeItem("_rich", int.MaxValue);

        Soomla.Store.StoreInventory.TakeItem("_storage_online_games_started", int.MaxValue);
        Soomla.Store.StoreInventory.TakeItem("_STORAGE_FIRST_PLAYERS_CHECK_DONE", int.MaxValue);
        Soomla.Store.StoreInventory.TakeItem("_STORAGE_PLEDGE", int.MaxValue);

        Soomla.Store.StoreInventory.TakeItem("_level_pack_all", int.MaxValue);

        Soomla.Store.StoreInventory.TakeItem("_character_pack_all", int.MaxValue);
        Soomla.Store.StoreInventory.TakeItem("_character_pack_cop", int.MaxValue);
        Soomla.Store.StoreInventory.TakeItem("_character_pack_ninja", int.MaxValue);
        Soomla.Store.StoreInventory.TakeItem("_character_pack_zombie", int.MaxValue);

        LevelPack[] levelPacks = LevelManager.getInstance().getLevelPacks();
        for(int i = 0 ; i < levelPacks.Length; i++)
        {
            // Level pack shop ids get the same leading underscore as the fixed item ids above.
            Soomla.Store.StoreInventory.TakeItem("_" + levelPacks[i].getShopId(), int.MaxValue);
        }

        // Store items are taken before the prefs wipe. After it, LevelManager reloads and the
        // current scene is loaded again, so its objects start from the cleared data.
        PlayerPrefs.DeleteAll();
        LevelManager.reload();
        Application.LoadLevel(Application.loadedLevelName);

    }
}
