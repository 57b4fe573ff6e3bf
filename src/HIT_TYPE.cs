using UnityEngine;

[System.Serializable]
public enum HIT_TYPE {
	MISS,
	NICE,
	PERFECT
}
