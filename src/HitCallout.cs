/*
 * Moves its object up half a unit every frame, so the speed depends on frame rate, and destroys it
 * after one second.
 */
using UnityEngine;
using Boo.Lang;
using System;
using System.Collections;

[Serializable]
public class HitCallout : MonoBehaviour {
	public virtual IEnumerator Start() {
		yield return new WaitForSeconds(1);
		
		Destroy(this.gameObject);
	}

	public virtual void Update() {
		Vector3 pos = transform.position;
		pos.y = transform.position.y + 0.5f;
		transform.position = pos;
	}
}
