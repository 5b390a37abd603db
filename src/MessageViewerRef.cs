/*
 * Holds a MessageViewer reference for other components to reach.
 */
using UnityEngine;

public class MessageViewerRef : MonoBehaviour {

	public MessageViewer mv;
	
}
