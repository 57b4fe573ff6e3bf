/*
 * Lists the two note directions, CW and CCW, with values 0 and 1.
 */
using UnityEngine;

[System.Serializable]
public enum NOTE_DIRECTION {
	CW,
	CCW
}
