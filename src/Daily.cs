/*
 * Immutable pair of a text and an achieved flag, both fixed by the constructor and exposed only
 * through getters.
 */
using UnityEngine;

public class Daily
{
    private string information;
    private bool achieved;

    public Daily(string information, bool achieved)
    {
        this.information = information;
        this.achieved = achieved;
    }

    public bool isAchieved()
    {
        return achieved;
    }

    public string getInformation()
    {
        return information;
    }
}
