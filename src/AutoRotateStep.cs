using UnityEngine;

public class AutoRotateStep : MonoBehaviour
{
    public float delay = 0.08f;
    public float angle = 20;
    private float lastUpdate;

    // Use this for initialization
    void Start ()
    {
        lastUpdate = Time.time;
    }
    
    // Update is called once per frame
    void Update ()
    {
        float time = Time.time;

        // At most one step per frame. A delay shorter than a frame still gives one step per frame.
        if(lastUpdate + delay > time){
            return;
        }
        lastUpdate = time;
        transform.Rotate(new Vector3(0, 0, angle));
    }
}
