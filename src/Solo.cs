/*
 * Opens the level chooser in solo mode when the button is clicked.
 */
using UnityEngine;

public class Solo : MonoBehaviour
{
    public LevelChooserHandler levelChooser;

    void OnClick()
    {
        levelChooser.showLevelChooser(LevelChooserHandler.Mode.SOLO);
    }
}
