/*
 * Moves this Rigidbody2D around a closed loop that starts at its own position, visits each
 * posObjects position in order and returns to the start. Start caches the points and the loop's
 * total length. Update turns elapsed time into distance along the loop, snaps the body onto each
 * point it passes and aims its velocity at the next one. Rigidbodies inside its trigger are pushed
 * by its horizontal velocity, and gizmos draw the loop.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class AutoMove : MonoBehaviour
{
	public float speed;
	public GameObject[] posObjects;
 	public float delay;
	private float fullLength;
	private float start;
	private bool updatedPos;
	Vector2[] pos;
	Vector2 moveForce;

	private float lengthToCurrentTarget;
	private int currentTargetPointIndex = -1;
	private int previousTargetPointIndex = -1;
	private float previousMovedDistance = float.MaxValue;

	void Start ()
	{
		// Index 0 holds the starting position, so pos has one more entry than posObjects.
		pos = new Vector2[posObjects.Length + 1];
        pos[0] = transform.position;
        for (int i = 0; i < posObjects.Length; i++)
        {
            pos[i + 1] = posObjects[i].transform.position;
        }
		updatedPos = true;

		// Summing every segment, including the closing one, gives the loop's perimeter, which
		// getLengthToTargetIndex(0) later returns.
		fullLength = getLengthToTargetIndex(pos.Length);

		start = Time.time;
		moveForce = new Vector2(0, 0);
	}

	void Update ()
	{
		// While the delay runs, start follows the clock, so travel is measured from the moment the
		// delay ends.
		if (delay >= 0)
		{
			start = Time.time;
			delay -= Time.deltaTime;
			return;
		}
		float movedDistance = (Time.time - start)* speed;
		movedDistance %= fullLength;

		// A smaller lap distance than last frame means a new lap has begun; this also holds on the
		// first frame because previousMovedDistance starts at MaxValue.
		if(movedDistance < previousMovedDistance){
			currentTargetPointIndex = 1;
			GetComponent<Rigidbody2D>().position = pos[0];
		}else if(lengthToCurrentTarget < movedDistance){
			GetComponent<Rigidbody2D>().position = pos[currentTargetPointIndex];
			currentTargetPointIndex++;
			if(currentTargetPointIndex >= pos.Length)
				currentTargetPointIndex = 0;
		}
		
		if(previousTargetPointIndex != currentTargetPointIndex){
			previousTargetPointIndex = currentTargetPointIndex;
			Vector2 velocity = pos[currentTargetPointIndex] - (Vector2)GetComponent<Rigidbody2D>().transform.position;
			velocity.Normalize();
			velocity *= speed;
            GetComponent<Rigidbody2D>().velocity = velocity;
			moveForce = new Vector2(velocity.x, 0);
			lengthToCurrentTarget = getLengthToTargetIndex(currentTargetPointIndex);
		}

		previousMovedDistance = movedDistance;
	}

	/// <summary>
	/// Path length from pos[0] to pos[index], the last segment wrapping to pos[0]; index 0 means
	/// the start reached again, the full perimeter. For the points above: 1 gives 3, 2 gives 7, 0
	/// gives 12.
	/// </summary>
	float getLengthToTargetIndex(int index){

		if(index == 0)
			return fullLength;
		
		float result = 0;
		for(int i = 0; i < index; i ++){
			Vector2 a = pos[i];
			Vector2 b;
			if(i +1 == pos.Length)
				b = pos[0];
			else
				b = pos[i+1];
			result += Vector2.Distance(a, b);
		}
		return result;
	}

	void OnTriggerStay2D(Collider2D t){
		Rigidbody2D r = t.GetComponent<Rigidbody2D>();
		if(r != null)
		{
			// Scaling by mass and dividing by the step time makes each physics step change the
			// rider's velocity by about moveForce, whatever its mass.
			r.AddForce( moveForce*t.GetComponent<Rigidbody2D>().mass / Time.deltaTime );
		}
	}

	public void OnDrawGizmos()
	{
		// After Start the cached points are drawn; before it, the loop is built from the live
		// transforms.
		if(updatedPos){
			for(int i = 0; i < pos.Length; i ++){

				Vector3 from = new Vector3(pos[i].x, pos[i].y, 0);
				Vector3 to;
				if(i +1 == pos.Length)
					to = new Vector3(pos[0].x, pos[0].y, 0);
				else
					to = new Vector3(pos[i+1].x, pos[i+1].y, 0);
			Gizmos.DrawLine(from, to);
			}
		}else{
			if(posObjects.Length == 0){
				return;
			}
			for(int i = -1; i < posObjects.Length; i ++){

				Vector3 from;
				Vector3 to;
				if(i == -1){
					from = new Vector3(transform.position.x, transform.position.y, 0);
					to = new Vector3(posObjects[0].transform.position.x, posObjects[0].transform.position.y, 0);
				}else{
					from = new Vector3(posObjects[i].transform.position.x, posObjects[i].transform.position.y, 0);
					if(i + 1 == posObjects.Length)
						to = new Vector3(transform.position.x, transform.position.y, 0);
					else
						to = new Vector3(posObjects[i+1].transform.position.x, posObjects[i+1].transform.position.y, 0);
				}
				Gizmos.DrawLine(from, to);
			}
		}
	}
}
