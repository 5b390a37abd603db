/*
 * Runs a style menu for picking a particle effect, trail and character color, each shown as a
 * group of toggles with a star-cost label. Update, also called by show, reads the current choices
 * from StyleSingleton and the star total from LevelManager each frame, and sets which toggles are
 * on, unlocked and clickable; the RICH particle unlocks through a shop item instead of stars. The
 * public hit methods go through toggleChanged, which stores the choice in StyleSingleton before
 * StyleManager applies it. The first time a non-free item becomes available, an UnlockedStyle game
 * event is added and remembered in PlayerPrefs so it is not added again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Style : MonoBehaviour {
    public GameObject menu;

    public StyleManager styleManager;

    public Sprite lockImage;
    public ShopViewHandler shop;
    public MessageViewer mv;

    public Text pNoneStarNumText;
    public Toggle pNoneToggle;
    public Text pCircleStarNumText;
    public Toggle pCircleToggle;
    public Text pRingStarNumText;
    public Toggle pRingToggle;
    public Text pStarStarNumText;
    public Toggle pStarToggle;
    public Text pRichStarNumText;
    public Toggle pRichToggle;

    public Text tNoneStarNumText;
    public Toggle tNoneToggle;
    public Text t1StarNumText;
    public Toggle t1Toggle;
    public Text t2StarNumText;
    public Toggle t2Toggle;
    public Text t3StarNumText;
    public Toggle t3Toggle;

    public Text ccStandardStarNumText;
    public Toggle ccStandardToggle;
    public Text ccRedStarNumText;
    public Toggle ccRedToggle;
    public Text ccGreenStarNumText;
    public Toggle ccGreenToggle;
    public Text ccBlueStarNumText;
    public Toggle ccBlueToggle;
    public Text ccYellowStarNumText;
    public Toggle ccYellowToggle;

    public Scrollbar scrollbar;
    /// <summary>
    /// Per-toggle cache of the unlock-shown flag. A missing entry means PlayerPrefs has not been
    /// read for that toggle yet, and a stored 1 means the unlock event is done, so initToggle skips
    /// it without touching PlayerPrefs each frame.
    /// </summary>
    Hashtable unlockedShownCacheTable = new Hashtable();

    /// <summary>
    /// Fills the star-cost labels once; items sold in the shop get an empty label because stars do
    /// not unlock them.
    /// </summary>
    public void Start()
    {
        scrollbar.value = 0;

        ccStandardStarNumText.text = "" + 0;
        ccRedStarNumText.text = "" + 28;

        // Every enum value must have a case in the matching lookup methods below, or a
        // UnityException is thrown here.
        foreach (StyleSingleton.CharacterColor characterColor in EnumTools.GetValues<StyleSingleton.CharacterColor>())
        {
            toToggle(characterColor);
            StyleSingleton.getInstance().getColorForCharacterColor(characterColor);
            toStarNumText(characterColor).text = "" + starsFor(characterColor);
        }

        foreach (StyleSingleton.Trail trail in EnumTools.GetValues<StyleSingleton.Trail>())
        {
            toToggle(trail);
            toStarNumText(trail).text = "" + starsFor(trail);
        }

        foreach (StyleSingleton.Particel particel in EnumTools.GetValues<StyleSingleton.Particel>())
        {
            toToggle(particel);
            string shopId = getShopIdFor(particel);
            if(shopId == null)
            {
                toStarNumText(particel).text = "" + starsFor(particel);
            }else
            {
                toStarNumText(particel).text = "";
            }
        }
    }

    /// <summary>
    /// Star total needed for each particle. RICH's 999 is not used for unlocking, since initToggle
    /// goes by the shop item for it, but it is above zero, so RICH can still raise an unlock event.
    /// </summary>
    private static int starsFor(StyleSingleton.Particel particel)
    {
        switch (particel)
        {
            case StyleSingleton.Particel.NONE:
                return 0;
            case StyleSingleton.Particel.STAR:
                return 29;
            case StyleSingleton.Particel.CIRCLE:
                return 20;
            case StyleSingleton.Particel.RING:
                return 11;
            case StyleSingleton.Particel.RICH:
                return 999;
        }
        throw new UnityException("Particel not implemented");
    }
    /// <summary>
    /// Each lookup method maps an enum value to its inspector field and throws for a value that has
    /// no case.
    /// </summary>
    private Toggle toToggle(StyleSingleton.Particel particel)
    {
        switch (particel)
        {
            case StyleSingleton.Particel.NONE:
                return pNoneToggle;
            case StyleSingleton.Particel.RING:
                return pRingToggle;
            case StyleSingleton.Particel.CIRCLE:
                return pCircleToggle;
            case StyleSingleton.Particel.STAR:
                return pStarToggle;
            case StyleSingleton.Particel.RICH:
                return pRichToggle;
        }
        throw new UnityException("Particel not implemented");
    }
    private Text toStarNumText(StyleSingleton.Particel particel)
    {
        switch (particel)
        {
            case StyleSingleton.Particel.NONE:
                return pNoneStarNumText;
            case StyleSingleton.Particel.STAR:
                return pStarStarNumText;
            case StyleSingleton.Particel.RING:
                return pRingStarNumText;
            case StyleSingleton.Particel.CIRCLE:
                return pCircleStarNumText;
            case StyleSingleton.Particel.RICH:
                return pRichStarNumText;
        }
        throw new UnityException("Particel not implemented");
    }

    /// <summary>
    /// Trail costs rise with the trail number; NONE is free and so never raises an unlock event.
    /// </summary>
    private static int starsFor(StyleSingleton.Trail trail)
    {
        switch (trail)
        {
            case StyleSingleton.Trail.NONE:
                return 0;
            case StyleSingleton.Trail.TRAIL1:
                return 15;
            case StyleSingleton.Trail.TRAIL2:
                return 24;
            case StyleSingleton.Trail.TRAIL3:
                return 33;
        }
        throw new UnityException("Trail not implemented");
    }
    private Toggle toToggle(StyleSingleton.Trail trail)
    {
        switch (trail)
        {
            case StyleSingleton.Trail.NONE:
                return tNoneToggle;
            case StyleSingleton.Trail.TRAIL1:
                return t1Toggle;
            case StyleSingleton.Trail.TRAIL2:
                return t2Toggle;
            case StyleSingleton.Trail.TRAIL3:
                return t3Toggle;
        }
        throw new UnityException("Trail not implemented");
    }
    private Text toStarNumText(StyleSingleton.Trail trail)
    {
        switch (trail)
        {
            case StyleSingleton.Trail.NONE:
                return tNoneStarNumText;
            case StyleSingleton.Trail.TRAIL1:
                return t1StarNumText;
            case StyleSingleton.Trail.TRAIL2:
                return t2StarNumText;
            case StyleSingleton.Trail.TRAIL3:
                return t3StarNumText;
        }
        throw new UnityException("Trail not implemented");
    }

    /// <summary>
    /// STANDARD is free, and as stars grow the other colors unlock in the order GREEN 19, RED 28,
    /// BLUE 37, YELLOW 42.
    /// </summary>
    private static int starsFor(StyleSingleton.CharacterColor characterColor)
    {
        switch (characterColor)
        {
            case StyleSingleton.CharacterColor.STANDARD:
                return 0;
            case StyleSingleton.CharacterColor.RED:
                return 28;
            case StyleSingleton.CharacterColor.GREEN:
                return 19;
            case StyleSingleton.CharacterColor.BLUE:
                return 37;
            case StyleSingleton.CharacterColor.YELLOW:
                return 42;
        }
        throw new UnityException("CharacterColor not implemented");
    }
    private Toggle toToggle(StyleSingleton.CharacterColor characterColor)
    {
        switch (characterColor)
        {
            case StyleSingleton.CharacterColor.STANDARD:
                return ccStandardToggle;
            case StyleSingleton.CharacterColor.RED:
                return ccRedToggle;
            case StyleSingleton.CharacterColor.GREEN:
                return ccGreenToggle;
            case StyleSingleton.CharacterColor.BLUE:
                return ccBlueToggle;
            case StyleSingleton.CharacterColor.YELLOW:
                return ccYellowToggle;
        }
        throw new UnityException("CharacterColor not implemented");
    }
    private Text toStarNumText(StyleSingleton.CharacterColor characterColor)
    {
        switch (characterColor)
        {
            case StyleSingleton.CharacterColor.STANDARD:
                return ccStandardStarNumText;
            case StyleSingleton.CharacterColor.RED:
                return ccRedStarNumText;
            case StyleSingleton.CharacterColor.GREEN:
                return ccGreenStarNumText;
            case StyleSingleton.CharacterColor.BLUE:
                return ccBlueStarNumText;
            case StyleSingleton.CharacterColor.YELLOW:
                return ccYellowStarNumText;
        }
        throw new UnityException("CharacterColor not implemented");
    }

    /// <summary>
    /// Runs every frame, so selections changed elsewhere and newly earned stars or purchases show
    /// up without reopening the menu; in each group only the toggle matching the current choice is
    /// turned on.
    /// </summary>
    void Update()
    {
        StyleSingleton.CharacterColor currentCharacterColor = StyleSingleton.getInstance().getCharacterColor();
        StyleSingleton.Trail currentTrail = StyleSingleton.getInstance().getTrail();
        StyleSingleton.Particel currentParticel = StyleSingleton.getInstance().getParticel();

        foreach (StyleSingleton.CharacterColor characterColor in EnumTools.GetValues<StyleSingleton.CharacterColor>())
        {
            initToggle(toToggle(characterColor), starsFor(characterColor), currentCharacterColor == characterColor, "Color", null);
        }

        foreach (StyleSingleton.Trail trail in EnumTools.GetValues<StyleSingleton.Trail>())
        {
            initToggle(toToggle(trail), starsFor(trail), currentTrail == trail, "Trail", null);
        }

        foreach (StyleSingleton.Particel particel in EnumTools.GetValues<StyleSingleton.Particel>())
        {
            initToggle(toToggle(particel), starsFor(particel), currentParticel == particel, "Particel" ,getShopIdFor(particel));
        }
        
    }

    /// <summary>
    /// Only RICH has a shop id; null means the item is unlocked by stars.
    /// </summary>
    private string getShopIdFor(StyleSingleton.Particel particel)
    {
        if(particel == StyleSingleton.Particel.RICH)
        {
            return "rich";
        }
        return null;
    }

    /// <summary>
    /// Sets one toggle's on state, lock state and colors, and adds the unlock event the first time
    /// the item is available. With 20 stars, CIRCLE (20) and RING (11) are unlocked while STAR (29)
    /// stays locked.
    /// </summary>
    private void initToggle(Toggle toggle,int neededStars, bool isOn, string category, string shopID)
    {
        int numberOfStars = LevelManager.getInstance().getNumberOfStars();
        bool enable = false;
        if(shopID == null)
        {
             enable = numberOfStars >= neededStars;
        }else
        {
            // Shop items unlock once the player holds at least one. The parent then hides or shows
            // the first Image found under it (inactive ones included), set to the lock sprite, and
            // a child named lockButton, which must exist.
            enable = ShopHandler.getNum(shopID) > 0;
            Image image = toggle.transform.parent.GetComponentsInChildren<Image>(true)[0];
            GameObject lockImageObject = toggle.transform.parent.Find("lockButton").gameObject;
            if(enable)
            {
                image.gameObject.SetActive(false);
                lockImageObject.SetActive(false);
            }else
            {
                lockImageObject.SetActive(true);
                image.gameObject.SetActive(true);
                image.sprite = lockImage;
            }
        }
        
        toggle.isOn = isOn;
        // The chosen toggle is made non-interactable so clicking it again cannot leave the group
        // with nothing chosen; locked toggles are non-interactable too.
        toggle.interactable = enable && (!toggle.isOn);
        // A selected toggle would otherwise be drawn in the disabled tint like a locked one, so
        // its disabled color is set to its normal color.
        if(toggle.interactable == false && toggle.isOn == true)
        {
            ColorBlock cb = toggle.colors;
            cb.disabledColor = toggle.colors.normalColor;
            toggle.colors = cb;
        }
        object valueObject = unlockedShownCacheTable[toggle];
        // A missing cache entry reads as 0.
        int boolValue = valueObject == null ? 0 : (int) valueObject;
        const int TRUE = 1;
        // Free items never raise an unlock event, since neededStars is 0 for them.
        if(boolValue != TRUE && neededStars > 0 && enable)
        {
            // The PlayerPrefs key is built from the toggle's first label text and the category: a
            // label reading Red in the Color group gives the key styletoggleSHOWN_KEY_Red Color.
            // Two toggles with the same label and category share one key.
            string itemName = toggle.gameObject.GetComponentsInChildren<Text>(true)[0].text + " " + category;
            string shownPrefKey = "styletoggleSHOWN_KEY_" + itemName;
            if(boolValue == 0)
            {
                // PlayerPrefs is read only on the first visit; -1 means no key was ever written.
                boolValue = PlayerPrefs.GetInt(shownPrefKey, -1);
            }
            // First time the item is seen unlocked: 1 is stored in PlayerPrefs and one
            // UnlockedStyle event is added, so later frames and later sessions skip this.
            if(boolValue == -1)
            {
                boolValue = TRUE;
                PlayerPrefs.SetInt(shownPrefKey, boolValue);
                GameEventManager.getInstance().addGameEvent(new UnlockedStyle(itemName));
            }
            // Caching the result means the next frame stops at the TRUE check instead of reading
            // PlayerPrefs again.
            unlockedShownCacheTable[toggle] = boolValue;
        }
    }

    public void show()
    {
        menu.SetActive(true);
        // Calls Update at once so the toggles are right on the first frame the menu shows.
        Update();
    }

    public void hide()
    {
        menu.SetActive(false);
    }

    /// <summary>
    /// Shared pattern of the three overloads: the old toggle comes from the choice now stored in
    /// StyleSingleton, and the singleton is updated and the style applied only when
    /// validToggleChange accepts the switch.
    /// </summary>
    void toggleChanged(StyleSingleton.Particel t)
    {
        Toggle newToggle = toToggle(t);
        Toggle oldToggle = toToggle(StyleSingleton.getInstance().getParticel());
        if(validToggleChange(oldToggle, newToggle))
        {
            StyleSingleton.getInstance().setParticel(t);
            applyStyle();
        }
    }

    void toggleChanged(StyleSingleton.Trail t)
    {
        Toggle newToggle = toToggle(t);
        Toggle oldToggle = toToggle(StyleSingleton.getInstance().getTrail());
        if (validToggleChange(oldToggle, newToggle))
        {
            StyleSingleton.getInstance().setTrail(t);
            applyStyle();
        }
    }

    void toggleChanged(StyleSingleton.CharacterColor t)
    {
        Toggle newToggle = toToggle(t);
        Toggle oldToggle = toToggle(StyleSingleton.getInstance().getCharacterColor());
        if (validToggleChange(oldToggle, newToggle))
        {
            
            StyleSingleton.getInstance().setCharacterColor(t);
            applyStyle();
        }
    }

    /// <summary>
    /// Returns false if the new toggle is off, so a call made while a toggle turns off changes
    /// nothing. Otherwise the old toggle is turned off and made clickable again, taking the
    /// disabled color read from the new toggle before that color is overwritten. The new toggle
    /// then locks in with its normal color as its disabled color, matching what initToggle does for
    /// the chosen item.
    /// </summary>
    private bool validToggleChange(Toggle oldToggle, Toggle newToggle)
    {
        if (!newToggle.isOn)
        {
            return false;
        }
        oldToggle.isOn = false;
        oldToggle.interactable = true;
        ColorBlock cb = oldToggle.colors;
        cb.disabledColor = newToggle.colors.disabledColor;
        oldToggle.colors = cb;
        newToggle.interactable = false;
        cb = newToggle.colors;
        cb.disabledColor = newToggle.colors.normalColor;
        newToggle.colors = cb;
        return true;
    }

    /// <summary>
    /// The public hit methods are the entry points; each passes one fixed enum value to
    /// toggleChanged.
    /// </summary>
    public void noneParticelHit()
    {
        toggleChanged(StyleSingleton.Particel.NONE);
    }

    public void circleParticelHit()
    {
        toggleChanged(StyleSingleton.Particel.CIRCLE);
    }

    public void ringParticelHit()
    {
        toggleChanged(StyleSingleton.Particel.RING);
    }

    public void richParticelHit()
    {
        toggleChanged(StyleSingleton.Particel.RICH);
    }

    public void starParticelHit()
    {
        toggleChanged(StyleSingleton.Particel.STAR);
    }

    public void noneTrailHit()
    {
        toggleChanged(StyleSingleton.Trail.NONE);
    }

    public void trail1Hit()
    {
        toggleChanged(StyleSingleton.Trail.TRAIL1);
    }

    public void trail2Hit()
    {
        toggleChanged(StyleSingleton.Trail.TRAIL2);
    }

    public void trail3Hit()
    {
        toggleChanged(StyleSingleton.Trail.TRAIL3);
    }

    public void standardCharacterColorHit()
    {
        toggleChanged(StyleSingleton.CharacterColor.STANDARD);
    }

    public void redCharacterColorHit()
    {
        toggleChanged(StyleSingleton.CharacterColor.RED);
    }

    public void greenCharacterColorHit()
    {
        toggleChanged(StyleSingleton.CharacterColor.GREEN);
    }

    public void blueCharacterColorHit()
    {
        toggleChanged(StyleSingleton.CharacterColor.BLUE);
    }

    public void yellowCharacterColorHit()
    {
        toggleChanged(StyleSingleton.CharacterColor.YELLOW);
    }

    /// <summary>
    /// Reached only after the StyleSingleton setter in toggleChanged, so StyleManager runs after
    /// the new choice is stored.
    /// </summary>
    private void applyStyle()
    {
        styleManager.applyStyle();
    }

    /// <summary>
    /// Used for the locked RICH item: after a message, the special shop view opens, and once
    /// ShopHandler.getNum("rich") is above zero the next Update unlocks the RICH toggle.
    /// </summary>
    public void unlockRichTouched()
    {
        mv.showMessage("buy the RICH item");
        shop.showSpecialShopView();
    }
}
