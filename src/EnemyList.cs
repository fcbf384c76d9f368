/*
 * Asset that holds an editable list of ChallengeManager enemy types.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EnemyList : ScriptableObject {
	public List<ChallengeManager.EnemyType> enemies;
}
