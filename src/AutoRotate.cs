using UnityEngine;

public class AutoRotate : MonoBehaviour
{
    public int rotateSpeed = 20;

    // Use this for initialization
    void Start ()
    {
        
    }
    
    // Update is called once per frame
    void Update ()
    {
        // Degrees per second around Z, independent of frame rate.
        transform.Rotate(new Vector3(0, 0, Time.deltaTime*rotateSpeed));
    }
}
