/*
 * Ranks level difficulty from Cake to Beastly, numbered 1 through 5.
 */
using UnityEngine;

[System.Serializable]
public enum LEVEL_DIFFICULTY {
	Cake = 1,
	Easy,
	Medium,
	Hard,
	Beastly
}
