/*
 * Keeps the player's look choices (character colour, trail, particle style and a model id) as ints
 * in PlayerPrefs under four fixed keys, and turns a colour choice into two display colours. The
 * instance holds no fields, so it only groups the calls: each getter reads its key with a default,
 * and each setter writes it. The two Real methods pass the stored colour through the matching
 * switch, so a new choice shows on the next call with no refresh.
 */
using UnityEngine;

/// <summary>
/// The player's chosen look. Every getter and setter goes straight to PlayerPrefs, so a
/// PlayerPrefs.DeleteAll resets the choice to the defaults.
/// </summary>
public class StyleSingleton
{
    /// <summary>
    /// Each choice is saved by its position as an int, so reordering or inserting members changes
    /// what already saved values mean.
    /// </summary>
    public enum CharacterColor
    {
        STANDARD,
        RED,
        GREEN,
        BLUE,
        YELLOW
    }

    public enum Trail
    {
        NONE,
        TRAIL1,
        TRAIL2,
        TRAIL3
    }

    public enum Particel
    {
        NONE,
        CIRCLE,
        RING,
        STAR,
        RICH
    }

    /// <summary>
    /// These strings are the saved names; renaming one makes its getter fall back to the default.
    /// </summary>
    private const string KEY_CHARACTER_COLOR = "style_character_color";
    private const string KEY_TRAIL = "style_trail";
    private const string KEY_PARTICEL = "style_particel";
    private const string KEY_CHARACTER_MODEL_ID = "style_character_model_id";

    private static StyleSingleton instance;

    private StyleSingleton()
    {
    }

    public static StyleSingleton getInstance()
    {
        if (instance == null)
        {
            instance = new StyleSingleton();
        }
        return instance;
    }

    public CharacterColor getCharacterColor()
    {
        // The cast is not checked: a saved int that no member has, such as 9, comes back as an
        // unnamed CharacterColor, and both colour switches then give their default.
        return (CharacterColor)PlayerPrefs.GetInt(KEY_CHARACTER_COLOR, (int)CharacterColor.STANDARD);
    }

    public void setCharacterColor(CharacterColor characterColor)
    {
        PlayerPrefs.SetInt(KEY_CHARACTER_COLOR, (int)characterColor);
    }

    public Trail getTrail()
    {
        return (Trail)PlayerPrefs.GetInt(KEY_TRAIL, (int)Trail.NONE);
    }

    public void setTrail(Trail trail)
    {
        PlayerPrefs.SetInt(KEY_TRAIL, (int)trail);
    }

    public Particel getParticel()
    {
        return (Particel)PlayerPrefs.GetInt(KEY_PARTICEL, (int)Particel.NONE);
    }

    public void setParticel(Particel particel)
    {
        PlayerPrefs.SetInt(KEY_PARTICEL, (int)particel);
    }

    public int getCharacterModelId()
    {
        // Without a saved value the model id is 0.
        return PlayerPrefs.GetInt(KEY_CHARACTER_MODEL_ID, 0);
    }

    public void setCharacterModelId(int characterModelId)
    {
        PlayerPrefs.SetInt(KEY_CHARACTER_MODEL_ID, characterModelId);
    }

    /// <summary>
    /// The body colour of the runner; STANDARD leaves it white.
    /// </summary>
    public Color getCharacterColorForCharacterColor(CharacterColor characterColor)
    {
        switch (characterColor)
        {
            case CharacterColor.RED:
                return new Color(1f, 0.35f, 0.35f, 1f);
            case CharacterColor.GREEN:
                return new Color(0.4f, 1f, 0.4f, 1f);
            case CharacterColor.BLUE:
                return new Color(0.4f, 0.6f, 1f, 1f);
            case CharacterColor.YELLOW:
                return new Color(1f, 0.95f, 0.35f, 1f);
            default:
                return new Color(1f, 1f, 1f, 1f);
        }
    }

    /// <summary>
    /// The colour of trail and particles that goes with a character colour.
    /// </summary>
    public Color getColorForCharacterColor(CharacterColor characterColor)
    {
        // STANDARD and any unnamed value get the light blue default here, not white as in the body
        // colour.
        switch (characterColor)
        {
            case CharacterColor.RED:
                return new Color(1f, 0f, 0f, 1f);
            case CharacterColor.GREEN:
                return new Color(0f, 0.85f, 0f, 1f);
            case CharacterColor.BLUE:
                return new Color(0f, 0.3f, 1f, 1f);
            case CharacterColor.YELLOW:
                return new Color(1f, 0.8f, 0f, 1f);
            default:
                return new Color(0.6f, 0.85f, 1f, 1f);
        }
    }

    public Color getCharacterRealColor()
    {
        return getCharacterColorForCharacterColor(getCharacterColor());
    }

    public Color getColorRealColor()
    {
        return getColorForCharacterColor(getCharacterColor());
    }
}
