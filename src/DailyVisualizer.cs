/*
 * On Start, shows the daily quests that are not yet achieved in a TextMesh, one per line, as read
 * from DailyManager with importantColor for the highlights.
 */
using UnityEngine;

public class DailyVisualizer : MonoBehaviour {

    public TextMesh text;
    public Color headColor = Color.white;
    public Color importantColor = Color.white;
	
	void Start () 
    {
        Daily levelDaily = DailyManager.getLevelDaily(importantColor);
        Daily levelDailyNoDeath = DailyManager.getLevelDailyNoDeath(importantColor);
        Daily onlineDaily = DailyManager.getOnlineDaily(importantColor);

        text.text = string.Empty;

        if (!levelDaily.isAchieved())
        {
            text.text += "\n" + levelDaily.getInformation();
        }
        
        if (!levelDailyNoDeath.isAchieved())
        {
            text.text += "\n" + levelDailyNoDeath.getInformation();
        }
        
        if (!onlineDaily.isAchieved())
        {
            text.text += "\n" + onlineDaily.getInformation();
        }

        // The heading is added only when at least one quest is open; with all three achieved the
        // text stays empty. Each quest line starts with a newline, so the heading stays on its own
        // line.
        if (text.text != string.Empty)
        {
            string headColorString = UnityTools.colorToHTML(headColor);
            text.text = "<color=\"" + headColorString + "\">+ Daily quests +</color>" + text.text;
        }
        
	}
	void Update () {
	
	}
}
