using UnityEngine;
using Boo.Lang;
using System;
using UnityScript.Lang;

[Serializable]
[ExecuteInEditMode]
public class RightAngleParticles : MonoBehaviour {
	public float speed = 100;
	public float changePercent = 0.3f;
	
	private Vector3 center;
	private UnityScript.Lang.Array directions = new Vector3[][] {
		new Vector3[] { Vector3.left, Vector3.up },
		new Vector3[] { Vector3.right, Vector3.up },
		new Vector3[] { Vector3.right, Vector3.down },
		new Vector3[] { Vector3.left, Vector3.down }
	};
	
	public virtual void Awake() {
		center = transform.position;
	}
	
	public virtual void LateUpdate() {
		Particle[] particles = this.particleEmitter.particles;
		
		for(int i = 0; i < particles.Length; i++) {
			// Each frame, roughly changePercent of particles turn.
			if(!(UnityEngine.Random.value < changePercent)) continue;
			
			Vector3 dirToCenter = particles[i].position - center;
			// Puts the angle from the centre into one of four quadrants: Atan2 gives -pi..pi,
			// scaled to -2..2 and shifted to 0..4. Straight left, angle pi, gives 4 and wraps to 0
			// with -pi.
			int dirIndex = (int) Mathf.Floor(Mathf.Atan2(dirToCenter.y, dirToCenter.x) / Mathf.PI * 2 + 2) % 4;
			Vector3[] angles = directions[dirIndex] as Vector3[];
			// Picks one of the quadrant's two axis directions with even chance, so motion stays on
			// right angles.
			particles[i].velocity = speed * (UnityEngine.Random.value <= 0.5f ? angles[1] : angles[0]);
		}

		this.particleEmitter.particles = particles;
	}
}
