/*
 * Once a Player-tagged collider enters this trigger, rotates the main camera about z at
 * rotateSpeed degrees per second and stops the listed rotators. With rotateTo set, it stops
 * exactly at rotateToValue.
 */
using UnityEngine;

public class CameraRotator : MonoBehaviour
{
	private Camera cam;
	public bool rotateTo;
	public float rotateToValue;
	public float rotateSpeed;
	public bool rotate;
	public CameraRotator[] rotatorsToStopOnTrigger;

	void Start ()
	{
		cam = Camera.main;
		rotate = false;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag != "Player")
			return;
		foreach(CameraRotator cr in rotatorsToStopOnTrigger)
			cr.rotate = false;
		rotate = true;
	}

	void Update ()
	{
		if(!rotate)
			return;

		// eulerAngles.z lies in [0, 360), so target 0 becomes 360 for positive speed to be
		// reachable from below, and 360 becomes 0 for negative speed.
		if(rotateSpeed > 0 && rotateToValue == 0)
			rotateToValue = 360;
		else if (rotateSpeed < 0 && rotateToValue == 360)
			rotateToValue = 0;
		
		float value = Time.deltaTime * rotateSpeed;

		if(rotateTo){
			float currentZ = cam.transform.rotation.eulerAngles.z;
			float newZ = currentZ + value;
			// True when this frame's step would cross the target, which is then snapped to.
			bool cond = rotateSpeed > 0 && currentZ < rotateToValue && newZ >= rotateToValue;
			cond |= rotateSpeed < 0 && currentZ > rotateToValue && newZ <= rotateToValue;
			if(cond){

				cam.transform.rotation = Quaternion.Euler(new Vector3(cam.transform.rotation.eulerAngles.x, cam.transform.rotation.eulerAngles.y, rotateToValue));
				rotate = false;
				return;
			}
		}

		cam.transform.Rotate(new Vector3(0, 0, value));
	}
}
