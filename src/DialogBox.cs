using UnityEngine;

/// <summary>
/// Modal dialogs drawn with the immediate GUI. Call the draw method in every OnGUI pass while the
/// dialog is open; it returns the answer of the pass in which a button was pressed.
/// </summary>
public static class DialogBox
{
    public enum Result
    {
        NO_SELECTION,
        YES_SELECTED,
        NO_SELECTED,
        OK_SELECTED
    }

    private const float buttonWidth = 80f;
    private const float buttonHeight = 30f;
    private const float margin = 10f;

    public static Result DrawYesNoDialog(string message)
    {
        Rect box = drawBoxAndMessage(message);
        float buttonY = box.y + box.height - buttonHeight - margin;
        float centerX = box.x + box.width * 0.5f;

        if (GUI.Button(new Rect(centerX - buttonWidth - margin * 0.5f, buttonY, buttonWidth, buttonHeight), "Yes"))
        {
            return Result.YES_SELECTED;
        }
        if (GUI.Button(new Rect(centerX + margin * 0.5f, buttonY, buttonWidth, buttonHeight), "No"))
        {
            return Result.NO_SELECTED;
        }
        return Result.NO_SELECTION;
    }

    public static Result DrawInfoDialog(string message)
    {
        Rect box = drawBoxAndMessage(message);
        float buttonY = box.y + box.height - buttonHeight - margin;
        float centerX = box.x + box.width * 0.5f;

        if (GUI.Button(new Rect(centerX - buttonWidth * 0.5f, buttonY, buttonWidth, buttonHeight), "OK"))
        {
            return Result.OK_SELECTED;
        }
        return Result.NO_SELECTION;
    }

    /// <summary>
    /// Draws the box centred on the screen with the message in its upper part and returns the
    /// box's rectangle.
    /// </summary>
    private static Rect drawBoxAndMessage(string message)
    {
        float width = Screen.width * 0.5f;
        float height = Screen.height * 0.3f;
        if (width < 2 * buttonWidth + 3 * margin)
        {
            width = 2 * buttonWidth + 3 * margin;
        }
        if (height < 2 * buttonHeight + 3 * margin)
        {
            height = 2 * buttonHeight + 3 * margin;
        }
        Rect box = new Rect((Screen.width - width) * 0.5f, (Screen.height - height) * 0.5f, width, height);

        GUI.Box(box, "");
        GUI.Label(new Rect(box.x + margin, box.y + margin, box.width - 2 * margin, box.height - buttonHeight - 3 * margin), message);
        return box;
    }
}
