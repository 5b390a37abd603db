/*
 * Tracks the level's checkpoints and a death count, and shows a short death popup in front of the
 * camera. Start creates one copy of each prefab in deathInfoPrefab and collects the Checkpoint
 * components under this object. getLatestCheckpoint picks a respawn point and counts one death per
 * call, showDeathInfo plays a random popup copy, and Update keeps every copy at the screen centre.
 */
using UnityEngine;

public class CheckPointManager : MonoBehaviour 
{
    public EffectManager[] deathInfoPrefab;
    Checkpoint[] checkpoints;
    EffectManager[] deathInfo;
    Vector3 infoPosition;
    private int numberOfDeath;
    private GeneralSoundManager gsm;
    private Timer timer;
    private float timePassedOnLastCheckpoint;
    private float lastDeathInfo;
    /// <summary>
    /// Minimum gap in real seconds between two popups; calls that arrive sooner are dropped.
    /// </summary>
    private float lastDeathInfoMinDelay=0.2f;

    public Checkpoint getLatestCheckpoint()
    {
        // Falls back to the first child, so at least one Checkpoint child is required. The loop
        // keeps the activated checkpoint with the highest child index, so the result depends on
        // child order, not on when each was activated.
        Checkpoint latestCheckpoint = checkpoints[0];
        for (int i = 1; i < checkpoints.Length; i++)
        {
            if (checkpoints[i].isActivated)
            {
                latestCheckpoint = checkpoints[i];
            }
        }
        // Every call counts as one death, whichever checkpoint is returned.
        numberOfDeath++;
        return latestCheckpoint;
    }

    public int getNumberOfDeath()
    {
        return this.numberOfDeath;
    }

    public void showDeathInfo()
    {
        float curSince = Time.realtimeSinceStartup;
        if(curSince > lastDeathInfo + lastDeathInfoMinDelay)
        {
            lastDeathInfo = curSince;
            // Random.Range with ints excludes its max, so the index stays in 0..Length-1 and the
            // tilt in -25..24 degrees.
            int random = Random.Range(0, this.deathInfo.Length);
            this.deathInfo[random].transform.rotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(-25, 25)));
            this.deathInfo[random].PlayAnimation(0);
        }
    }

    void Start () 
    {
        this.numberOfDeath = 0;
        this.deathInfo = new EffectManager[deathInfoPrefab.Length];
        for (int i = 0; i < this.deathInfoPrefab.Length; i++)
        {
            this.deathInfo[i] = GameObject.Instantiate(this.deathInfoPrefab[i]);
        }
        // Screen centre in pixels; z=1 makes ScreenToWorldPoint place the popups one unit in front
        // of the camera. Screen size is read only once, here.
        this.infoPosition = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 1);
        this.checkpoints = this.GetComponentsInChildren<Checkpoint>();
        this.timer = FindObjectOfType<Timer>();
        this.timePassedOnLastCheckpoint = 0;
        this.gsm = FindObjectOfType<GeneralSoundManager>();
    }

    void Update () 
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(this.infoPosition);
        for (int i = 0; i < deathInfo.Length; i++)
        {
            this.deathInfo[i].transform.position = pos;
        }
    }
    
    public void checkPointReached()
    {
        timePassedOnLastCheckpoint = timer.getTimePassed();
    }
}
