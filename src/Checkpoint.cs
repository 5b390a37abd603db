/*
 * Marks a checkpoint as reached the first time the player touches it, playing its effect and
 * notifying the scene's CheckPointManager; checkpoints flagged active in the editor start with
 * their effect playing.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
	public bool isActivated=false;
	public GameObject respawnPosition;
	private EffectManager effectManager;
	private CheckPointManager checkPointManager;

	void Start ()
	{
		effectManager = gameObject.GetComponentInChildren<EffectManager>();
		if (isActivated&&effectManager!=null) {
			effectManager.PlayAnimation(0f);
		}
		checkPointManager=FindObjectOfType<CheckPointManager>();
	}

	public Vector3 getRespawnPosition(){
		return respawnPosition.transform.position;
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.tag != "Player") {
			return;
		}
		
		// Activation needs an EffectManager child, so a checkpoint without one never activates or
		// notifies the manager.
		if (!isActivated&&effectManager!=null) {
			effectManager.PlayAnimation(0f);
			isActivated=true;
			checkPointManager.checkPointReached();
		}
	}
}
