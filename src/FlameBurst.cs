/*
 * Finds three child emitters, tints the "Primary" child's shared material from Level.instance's
 * colors, starts emission on one child per frame, then destroys the whole object half a second
 * later.
 */
using UnityEngine;
using Boo.Lang;
using System;
using System.Collections;

[Serializable]
public class FlameBurst : MonoBehaviour {
	private GameObject _primary;
	private GameObject _secondary;
	private GameObject _white;

	public virtual IEnumerator Start() {
		_primary = transform.Find("Primary").gameObject;
		_secondary = transform.Find("Secondary").gameObject;
		_white = transform.Find("White").gameObject;
		
		// Because this is the shared material, the color change reaches every renderer that uses
		// it.
		_primary.renderer.sharedMaterial.SetColor("_Color", Level.instance.primaryColor);
		_primary.renderer.sharedMaterial.SetColor("_SecondColor", Level.instance.secondaryColor);
		
		_primary.particleEmitter.emit = true;
		yield return 0;
		_secondary.particleEmitter.emit = true;
		yield return 0;
		_white.particleEmitter.emit = true;
		
		yield return new WaitForSeconds(0.5f);
		Destroy(this.gameObject);
	}
}
