/*
 * Shows one child at a time, switching to the next every delay seconds and wrapping to the first;
 * ExecuteInEditMode lets this also run in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChildGameObjectSpinner : MonoBehaviour
{
    public float delay = 0.7f;
    private int currentGameObjectIndex;
    private float lastUpdate;


	void Start ()
    {
        currentGameObjectIndex = 0;
        // Only the first child stays active, which Update relies on when hiding the current one.
        for(int i = 0; i < gameObject.transform.childCount; i++)
        {
            gameObject.transform.GetChild(i).gameObject.SetActive(i == currentGameObjectIndex);
        }
        lastUpdate = Time.time;
	}
	
	void Update ()
    {
        float time = Time.time;

        if(lastUpdate + delay > time){
            return;
        }
        lastUpdate = time;

        gameObject.transform.GetChild(currentGameObjectIndex).gameObject.SetActive(false);
        currentGameObjectIndex ++;

        // Wraps back to the first child after the last.
        if(currentGameObjectIndex == gameObject.transform.childCount)
            currentGameObjectIndex = 0;

        gameObject.transform.GetChild(currentGameObjectIndex).gameObject.SetActive(true);
	}
}
