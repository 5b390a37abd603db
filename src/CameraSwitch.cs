/*
 * Keeps exactly one of objects active, cycling on NextCamera, and shows its name in text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraSwitch : MonoBehaviour
{
    public GameObject[] objects;
    private int currentActiveObject;
    public Text text;

    private void OnEnable()
    {
        text.text = objects[currentActiveObject].name;
    }

    public void NextCamera()
    {
        // Wraps to the first object after the last: with 3 objects, 2 goes to 0.
        int id = currentActiveObject + 1 >= objects.Length ? 0 : currentActiveObject + 1;

        for(int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(i == id);
        }
        currentActiveObject = id;
        text.text = objects[currentActiveObject].name;
    }
}
