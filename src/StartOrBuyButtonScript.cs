/*
 * Component with a button OnClick method; both its Start and OnClick bodies are empty.
 */
using UnityEngine;

public class StartOrBuyButtonScript : MonoBehaviour {

	void Start () {
		
	}
	
	public void OnClick()
	{
	}
}
