using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Click : MonoBehaviour
{
    public GameObject prefab;
    
    public float waitTime;
    
    private int _emitting;
    
    public Click()
    {
        waitTime = 1;
    }
    
    /// <summary>
    /// Spawns a new Emit coroutine every frame the mouse is held or any touch is active. Emission
    /// turns off waitTime seconds after the newest coroutine starts.
    /// </summary>
    public virtual void Update()
    {
        GameObject globalGameCamera = GameObject.Find("Global Game Camera");
        Vector3 pointInWorldSpace = globalGameCamera.camera.ScreenToWorldPoint(Input.mousePosition);
        // Flattens the point onto the z = 0 plane.
        pointInWorldSpace.z = 0;
        if (Input.touchCount > 0 || Input.GetMouseButton(0))
        {
            StartCoroutine_Auto(Emit(pointInWorldSpace));
        }
    }
    
    public virtual IEnumerator Emit(Vector3 point)
    {
        ParticleEmitter emitter = (ParticleEmitter)gameObject.GetComponent("ParticleEmitter");
        emitter.transform.position = point;
        emitter.emit = true;
        _emitting++;
        yield return new WaitForSeconds(waitTime);
        if (--_emitting == 0) emitter.emit = false;
    }
}
