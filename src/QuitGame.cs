using UnityEngine;

public class QuitGame : MonoBehaviour 
{
	/// <summary>
	/// Raises the click event.
	/// </summary>
	public void OnClick()
	{
		Debug.Log("Quiting game!");
		Application.Quit();
	}
}
