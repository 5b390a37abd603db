/*
 * Drives one entry in a list of character models. Its position among its siblings selects a model
 * prefab, from which it shows the head image and name, and a lock layer is refreshed every second.
 * The last five siblings are special characters unlocked by daily challenge rank, while the others
 * follow their model's achievement. Tapping an unlocked entry selects that model, refreshes every
 * sibling's current mark and reapplies the style; tapping a locked entry shows how to unlock it.
 */
using UnityEngine;
using UnityEngine.UI;

public class StyleMenuCharacterModelHandler : MonoBehaviour {

	public Image headImage;
	public Text name;
	public GameObject currentModelmark;
	public GameObject lockLayer;

	private StyleManager styleManager;
	private const int NUMBER_OF_SPECIAL_CHARS = 5;
	private int index;
	private int invertedIndex;	//last = 0, last-1 = 1, last-2 = 2, etc.
	private Achievement achievement;
	private string unlockDescription;
	private MessageViewer mv;
	/// <summary>
	/// 0 means not read yet, -1 means the unlock has not been announced, and 1 means it has been
	/// announced.
	/// </summary>
	private int unlockedShownCache = 0;
	private StyleMenuCharacterModelInfo characterModelInfo;

	// Use this for initialization
	void Awake () {
		styleManager = GameObject.FindGameObjectWithTag("Player").transform.GetComponent<StyleManager>();
		if(styleManager == null)
		{
			throw new UnityException("Could not find the style manager!");
		}

		for(int i=0; i < transform.parent.childCount; i++)
		{
			if(transform.parent.GetChild(i) == transform)
			{
				index = i;
				break;
			}
		}
		invertedIndex = transform.parent.childCount - index - 1;

	}
	
	void Start () {


		if(isSpecialChar())
		{
			// Special entries map from the end: with 12 prefabs, inverted index 0 uses prefab 11
			// and inverted index 4 uses prefab 7. A regular entry whose index reaches the last
			// five prefabs, such as index 7 with 12 prefabs, is hidden.
			index = styleManager.characterModelPrefab.Length - invertedIndex-1;
		}
		else if(index >= styleManager.characterModelPrefab.Length - NUMBER_OF_SPECIAL_CHARS)
		{
			gameObject.SetActive(false);
			return;
		}

		mv = transform.parent.GetComponent<MessageViewerRef>().mv;
		if(mv == null)
		{
			Debug.LogError("Could not find messageViewer!");
		}

		// The prefab is instantiated only to read its info and achievement, and it is destroyed at
		// the end of Start.
		GameObject cmPrefab = Instantiate(styleManager.characterModelPrefab[index]);
		characterModelInfo = cmPrefab.GetComponent<StyleMenuCharacterModelInfo>();
		if(characterModelInfo == null)
		{
			throw new UnityException("Character model prefab " + cmPrefab.gameObject.name + " has no StyleMenuCharacterModelInfo.");
		}

		headImage.sprite = characterModelInfo.image;
		name.text = characterModelInfo.name;

		achievement = characterModelInfo.achievement;
		if(achievement == null)
		{
			throw new UnityException("Character model prefab " + cmPrefab.gameObject.name + " has no achievement attached.");
		}
		achievement.init(); 



		// Specify how periodically the state of this model is updated
		InvokeRepeating("updateLockedStatus", 0f, 1f);

		// ... and finally update the current model mark
		updateCurrentmodelmark();

		Destroy(cmPrefab);
	}

	private bool isSpecialChar()
	{
		return invertedIndex < NUMBER_OF_SPECIAL_CHARS;
	}

	// Update the locked status based on the Achievement associated with this character model
	private void updateLockedStatus()
	{
		bool isLocked = false;
		if(isSpecialChar())
		{
			int rankAchieved = DailyChallenegeHandler.getRankAchieved();
			// Rank r unlocks the inverted indices below 6 - r, so rank 3 unlocks indices 0 to 2,
			// whose hints ask for ranks 5, 4 and 3.
			int lowestVisibleRank = NUMBER_OF_SPECIAL_CHARS - rankAchieved + 1;
			isLocked = invertedIndex >= lowestVisibleRank;
			unlockDescription = "Get rank " + (NUMBER_OF_SPECIAL_CHARS - invertedIndex) + " at the end of this daily challenge.";
		}
		else
		{
			isLocked = !achievement.isAchieved();
			unlockDescription = achievement.getDescription();
			// The unlock is announced at most once per model name, tracked in PlayerPrefs.
			if(unlockedShownCache != 1 && !isLocked && achievement.isAchieveAble())
			{
				string prefKey = "CULaSHOWN_KEY_" + characterModelInfo.name;
				if(unlockedShownCache == 0)
				{
					unlockedShownCache = PlayerPrefs.GetInt(prefKey, -1);
				}
				if(unlockedShownCache == -1)
				{
					unlockedShownCache = 1;
					PlayerPrefs.SetInt(prefKey, unlockedShownCache);
					GameEventManager.getInstance().addGameEvent(new UnlockedChar(characterModelInfo));
				}

			}
		}

		if(isLocked)
		{
			// If the locked model is the one currently selected, the selection falls back to the
			// first sibling's model.
			if(StyleSingleton.getInstance().getCharacterModelId() == index)
			{
				StyleMenuCharacterModelHandler handler = transform.parent.GetChild(0).GetComponent<StyleMenuCharacterModelHandler>();
				handler.tapped();
			}
		}
		lockLayer.SetActive(isLocked);
	}

	public void updateCurrentmodelmark()
	{
		currentModelmark.SetActive(StyleSingleton.getInstance().getCharacterModelId() == index);
	}

	public void tapped()
	{
		if(lockLayer.activeSelf)
		{
			lockedTouched();
			return;
		}
		StyleSingleton.getInstance().setCharacterModelId(index);
		// Every sibling must carry this component, because each sibling's mark is refreshed.
		for(int i=0; i < transform.parent.childCount; i++)
		{
			StyleMenuCharacterModelHandler handler = transform.parent.GetChild(i).GetComponent<StyleMenuCharacterModelHandler>();
			handler.updateCurrentmodelmark();
		}
		styleManager.applyStyle();
	}

	public void lockedTouched()
	{
		// Opens the shop view named by the achievement unless it is NONE, then shows the unlock
		// hint.
		if(achievement.getShop() != ShopViewHandler.ViewType.NONE)
		{
			ShopViewHandler shop = FindObjectOfType<ShopViewHandler>();
			shop.showShopView(achievement.getShop());
		}
		mv.showMessage(unlockDescription);
	}
}
