/*
 * Connects to Photon when clicked and opens the level chooser in online mode once the lobby is
 * joined. A loading screen covers the wait, and a message appears if the connection fails.
 */
using UnityEngine;

public class Online : Photon.MonoBehaviour
{
    public MessageViewer messageViwer;
    public LevelChooserHandler levelChooser;
    public GameObject loadingScreen;

    string dialogMessage;
    /// <summary>
    /// Set by OnClick so that only lobby joins started from this button open the level chooser;
    /// OnJoinedLobby clears it.
    /// </summary>
    bool iTriggerdOnline;


    public void OnClick()
    {
        iTriggerdOnline = true;
        loadingScreen.SetActive(true);
        if (PhotonNetwork.connected)
        {
            // Already in the lobby: no lobby callback follows, so the chooser opens here.
            OnJoinedLobby();
        }
        else
        {
            PhotonNetwork.ConnectUsingSettings("0.1");
        }

    }

    void OnGUI()
    {
        if (dialogMessage != null)
        {
            DialogBox.Result result = DialogBox.DrawInfoDialog(dialogMessage);
            if (result != DialogBox.Result.NO_SELECTION)
            {
                dialogMessage = null;
            }
        }
    }

    
    public virtual void OnJoinedLobby()
    {
        if(iTriggerdOnline == false)
        {
            return;
        }
        iTriggerdOnline = false;
        loadingScreen.SetActive(false);
        levelChooser.showLevelChooser(LevelChooserHandler.Mode.ONLINE);
    }

    /// <summary>
    /// Photon callback: hides the loading screen and reports the failure both to the player and to
    /// the log.
    /// </summary>
    public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        loadingScreen.SetActive(false);
        messageViwer.showMessage("No connection to race server");
        Debug.LogError("Error: " + cause);
    }

}
