/*
 * Destroys its own game object a tenth of a second after it starts.
 */
using UnityEngine;
using Boo.Lang;
using System;
using System.Collections;

[Serializable]
public class FlameScript : MonoBehaviour {
	public virtual IEnumerator Start() {
		yield return new WaitForSeconds(0.1f);
		
		Destroy(this.gameObject);
	}
}
