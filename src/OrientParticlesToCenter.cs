/*
 * Each frame turns every particle to face along its velocity, using Atan2(x, y) times a constant;
 * because x comes first, straight up gives 0.
 */
using UnityEngine;
using Boo.Lang;
using System;

[Serializable]
[ExecuteInEditMode]
public class OrientParticlesToCenter : MonoBehaviour {
	public virtual void LateUpdate() {
		Particle[] particles = this.particleEmitter.particles;
		
		for (int i = 0; i < particles.Length; ++i) {
			Vector3 velocity = particles[i].velocity;
		
			particles[i].rotation = 57.32484f * Mathf.Atan2(velocity.x, velocity.y);
		}
		
		this.particleEmitter.particles = particles;
	}
}
