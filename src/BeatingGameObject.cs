/*
 * Scales this GameObject in x and y: an optional intro grows or shrinks it from startScale to
 * endScale after a delay, then it pulses between minScale and maxScale. Only the intro's end
 * enables the pulse, so with animateStart off the object stays at startScale.
 */
using UnityEngine;

public class BeatingGameObject : MonoBehaviour
{
    public float startSpeed = 1;
    public float endScale = 1;
    public float delay;
    public bool animateStart;
    public float startScale = 0;
    public bool animationLoopSkip;
    public float loopSpeed = 1;
    public float maxScale = 1;
    public float minScale = 0.5f;

    private bool animateLoop;
    private int multiplicator = 1;
    private float startTime = -1;

    
    void Start ()
    {
        gameObject.transform.localScale = new Vector3(startScale, startScale, gameObject.transform.localScale.z);
        // +1 grows toward endScale, -1 shrinks toward it.
        multiplicator = startScale < endScale ? 1 : -1;
    }

    void Update ()
    {
        if(animateStart)
        {
            // -1 marks that the delay is not yet scheduled; it is set once, on the first intro
            // frame.
            if(startTime == -1)
                startTime = Time.time + delay;
            
            if(Time.time < startTime) return;
            
            float deltaMove = multiplicator * Time.deltaTime * startSpeed;
            gameObject.transform.localScale += new Vector3(deltaMove, deltaMove, 0);
            // Example: startScale 0 to endScale 1 at startSpeed 1 takes about a second, possibly
            // overshooting endScale slightly.
            if(multiplicator == 1 && gameObject.transform.localScale.x > endScale)
            {
                animateStart = false;
                animateLoop = true;
            }

            if(multiplicator == -1 && gameObject.transform.localScale.x < endScale)
            {
                animateStart = false;
                animateLoop = true;
            }
            return;
        }

        if(animationLoopSkip == false && animateLoop)
        {
            // Direction flips only once the scale is past a bound, so it swings slightly beyond
            // minScale and maxScale.
            if(gameObject.transform.localScale.x < minScale)
                multiplicator = 1;
            else if(gameObject.transform.localScale.x > maxScale)
                multiplicator = -1;
            
            float deltaMove = multiplicator * Time.deltaTime * loopSpeed;
            gameObject.transform.localScale += new Vector3(deltaMove, deltaMove, 0);
        }
    }
}
