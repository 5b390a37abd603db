/*
 * Creates a copy of a prefab at this object's position again and again, waiting startDelay seconds
 * before the first one and spawnDelay seconds between copies. In a Photon room it uses real time
 * since startup instead of scaled game time.
 */
using UnityEngine;

public class SpawnObject : MonoBehaviour
{

		private float scriptStart;
		public GameObject spawnObject;
		public float startDelay=2.0f;
		public float spawnDelay = 2.0f;
		public float scale = 1.0f;
		/// <summary>
		/// MinValue lets the first spawn happen as soon as startDelay has passed.
		/// </summary>
		private float lastSpawn=float.MinValue;

		void Start ()
		{
				scriptStart=PhotonNetwork.room==null?Time.time:Time.realtimeSinceStartup;
		}
		
		void Update ()
		{
				float now=PhotonNetwork.room==null?Time.time:Time.realtimeSinceStartup;
				if (now<scriptStart+startDelay) {
						return;
				}
				if(now<lastSpawn+spawnDelay){
						return;
				}
				lastSpawn=now;
				var spawned=(GameObject)Instantiate (spawnObject, transform.position, default (Quaternion));
				spawned.transform.localScale=new Vector3(scale,scale,1);
		}
}
