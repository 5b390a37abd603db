/*
 * When the player enters this trigger, moves the player to the latest checkpoint's respawn point,
 * shows death info, vibrates the device unless audio volume is zero, and shakes the camera around
 * the player.
 */
using System;
using UnityEngine;

public class Death : MonoBehaviour
{
		private CheckPointManager checkPointmanager;
		private float shakeAmount = 0.5f; 
		private float decreaseFactor = 1.0f; 	
		private Camera mainCamera;
		/// <summary>
		/// Seconds of shake left; Update counts it down, so 0.75 with a decreaseFactor of 1 shakes
		/// for about 0.75 s.
		/// </summary>
		private float shake=0.0f;
		private GameObject player;

		void Start ()
		{
				mainCamera=Camera.main;
				checkPointmanager = FindObjectOfType<CheckPointManager> ();
				if (checkPointmanager == null) {
						Debug.LogError ("No checkpoint manager found in scene!");	
				}
		}

		void OnTriggerEnter2D (Collider2D other)
		{
				if (other.tag != "Player") {
						return;
				}
				player=other.gameObject;
				var move = other.GetComponentInParent<Transform> ();
        move.position = checkPointmanager.getLatestCheckpoint ().getRespawnPosition ();
        checkPointmanager.showDeathInfo ();
      	shake=0.75f;
      	if(AudioListener.volume!=0){
      		Handheld.Vibrate();
      	}
		}
		
		void Update ()
		{
				if (shake > 0)
				{
						var generatedShake = UnityEngine.Random.insideUnitCircle * shakeAmount;
						// Centres the camera on the player plus a random offset of up to
						// shakeAmount (0.5) units, keeping the camera's z.
						mainCamera.transform.position = new Vector3(generatedShake.x+player.transform.position.x, generatedShake.y+player.transform.position.y,mainCamera.transform.position.z);
						shake -= Time.deltaTime * decreaseFactor;
				} 
		}

}
