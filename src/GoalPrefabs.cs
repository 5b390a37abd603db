/*
 * Holds the prefabs and scene objects, assigned in the editor, that Goal uses to show the finish
 * time and the one-, two- or three-star result.
 */
using UnityEngine;
public class GoalPrefabs : MonoBehaviour{

		public EffectManager timeToGoalPrefab;
		public EffectManager goal1StarPrefab;
		public EffectManager goal2StarPrefab;
		public EffectManager goal3StarPrefab;
		public BeatingGameObject stars;
		public GameObject goal1Star;
		public GameObject goal2Star;
		public GameObject goal3Star;
		public BeatingGameObject startAtGoal;
}
