/*
 * Shows short messages: showMessage queues a timestamped message and activates the object, and
 * Update hides it once the queue empties.
 */
using UnityEngine;
using System.Collections;

public class MessageViewer : MonoBehaviour {

	public const float DISPLAY_DURATION = 2.0f;
	public const int MAX_NUM_OF_SHOWN_MESSAGES = 1;

	public UnityEngine.UI.Text text;

	private ArrayList messages = new ArrayList(); 

	// Use this for initialization
	void Start () {
	
	}

	public void showMessage(string message) {
		messages.Add(new Pair<float, string>(Time.time, message));
		gameObject.SetActive(true);
	}

	// Update is called once per frame
	void Update () {
		if (messages.Count == 0) {
			gameObject.SetActive(false);
			return;
		}

		int deleteFromIndex = 0;
		string output = string.Empty;
		// Scans from newest to oldest; the first expired entry marks itself and everything older
		// for removal. With messages at 0 s and 1.5 s and the time at 2.5 s, the first is dropped
		// and the second is shown.
		for(int i = messages.Count - 1; i >= 0; i--) {
			Pair<float, string>	p = (Pair<float, string>) messages[i];
			if (p.First + DISPLAY_DURATION < Time.time) {
				deleteFromIndex = i + 1;
				break;
			} else if (messages.Count - i <= MAX_NUM_OF_SHOWN_MESSAGES) {
				output = p.Second + "\n" + output;
			}
		}
		if (output != string.Empty) {
			// Drops the trailing newline left by the last append.
			output = output.Remove(output.Length - 1);
		}
		messages.RemoveRange(0, deleteFromIndex);	
		text.text = output;	
	}
}
