/*
 * Shows queued game events one at a time. While no event is current, Update takes the next event
 * from GameEventManager, and show removes it from the queue, sets the message and icon by view
 * style, plays the show animation, hides the menu and control toggles and fires rockets. The event
 * stays current until GameEventShown clears it. hideAnimation plays the hide trigger and brings
 * back the toggles once the queue is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEventViewer : MonoBehaviour
{
    public GameObject CameraMiddle;
    public GameObject toggleMenu;
    public GameObject toggleControl;
    public GameObject canvas;
    public GameObject rocketLauncherContainer;
    public Text message;
    public Image styleImage;
    public Sprite star;
    public Sprite star1;
    public Sprite star2;
    public Sprite star3;
    public Sprite onlineTicket;
    public Sprite rank;
    public Sprite style;
    Animator anim;
    Camera main;
    GameEventManager gameEventManager;
    GameEvent currentGameEvent;
    private bool longFireworks;



    private void show(GameEvent ge)
    {
        // Update passes whatever getNextGameEvent returns, so an empty queue arrives here as null.
        if (ge == null) return;

        // Removed as it is displayed, so getNextGameEvent now returns the following event or null.
        this.gameEventManager.removeGameEvent(ge);
        this.currentGameEvent = ge;
        message.text = ge.getMessage();
        // The icon is hidden for NONE; the switch below sets a sprite for every other style.
        styleImage.gameObject.SetActive(ge.getViewStyle() != GameEvent.ViewStyle.NONE);
        bool trigger = true;
        longFireworks = false;
        // Reset before the switch because the rank styles dim the colour; otherwise a dimmed tint
        // would carry over to the next event.
        styleImage.color = Color.white;
        switch (ge.getViewStyle())
        {
            case GameEvent.ViewStyle.NONE:
                break;
            case GameEvent.ViewStyle.RANK_VERY_GOOD:
                longFireworks = true;
                styleImage.sprite = rank;
                break;
            case GameEvent.ViewStyle.RANK_GOOD:
                styleImage.sprite = rank;
                Color c = styleImage.color;
                // Grey at 66% alpha for a good rank; RANK_BAD uses 33% and fires no rockets.
                c.r = c.g = c.b = c.a = 0.66f;
                styleImage.color = c;
                break;
            case GameEvent.ViewStyle.RANK_BAD:
                trigger = false;
                styleImage.sprite = rank;
                c = styleImage.color;
                c.r = c.g = c.b = c.a = 0.33f;
                styleImage.color = c;
                break;
            case GameEvent.ViewStyle.STAR:
                styleImage.sprite = star;
                break;
            case GameEvent.ViewStyle.STAR_1:
                styleImage.sprite = star1;
                break;
            case GameEvent.ViewStyle.STAR_2:
                styleImage.sprite = star2;
                break;
            case GameEvent.ViewStyle.STAR_3:
                longFireworks = true;
                styleImage.sprite = star3;
                break;
            case GameEvent.ViewStyle.ONLINE_TICKET:
                styleImage.sprite = onlineTicket;
                break;
            case GameEvent.ViewStyle.CUSTOM_IMAGE:
                styleImage.sprite = ge.getCustomImage();
                break;
            case GameEvent.ViewStyle.STYLE:
                styleImage.sprite = style;
                break;

        }

        anim.SetTrigger("show");
        toggleMenu.SetActive(false);
        toggleControl.SetActive(false);

        if (trigger)
        {
            EffectManager[] rocketLaunchers = rocketLauncherContainer.GetComponentsInChildren<EffectManager>();
            foreach (EffectManager rocketLauncher in rocketLaunchers)
            {
                // Launchers that are already playing are left alone, so their effect is not
                // restarted.
                if (!rocketLauncher.Playing)
                {
                    rocketLauncher.PlayAnimation(0);
                }
            }
        }


    }


    public void hideAnimation()
    {
        this.anim.SetTrigger("hide");
        // show has already removed the current event, so null here means nothing else is waiting
        // and the toggles can come back.
        if (gameEventManager.getNextGameEvent() == null)
        {
            toggleMenu.SetActive(true);
            toggleControl.SetActive(true);
        }
    }


    public void GameEventShown()
    {
        // Clearing this lets the next Update display the following event.
        currentGameEvent = null;
    }



    void Start()
    {
        canvas.SetActive(true);
        this.CameraMiddle.SetActive(true);
        this.main = Camera.main;
        this.gameEventManager = GameEventManager.getInstance();
        this.anim = this.gameObject.GetComponent<Animator>();
    }

    void Update()
    {
        if (currentGameEvent != null)
        {
            // Keeps CameraMiddle at the main camera's x and y, at its own depth, while an event is
            // shown.
            CameraMiddle.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, CameraMiddle.transform.position.z);
            // For RANK_VERY_GOOD and STAR_3, every finished launcher is restarted each frame until
            // the event ends; other styles fire only once, in show.
            if (longFireworks)
            {
                EffectManager[] rocketLaunchers = rocketLauncherContainer.GetComponentsInChildren<EffectManager>();
                foreach (EffectManager rocketLauncher in rocketLaunchers)
                {
                    if (!rocketLauncher.Playing)
                    {
                        rocketLauncher.PlayAnimation(0);
                    }
                }
            }
        }
        else
        {
            show(gameEventManager.getNextGameEvent());
        }
    }
}
