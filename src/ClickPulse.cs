/*
 * Each frame, spawns a copy of PulseObject at the world point of every touch that began this frame
 * and of each Fire1 press, using the prefab's rotation.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ClickPulse : MonoBehaviour
{
    public GameObject PulseObject;
    
    private GameObject[] _pulses;
    
    public ClickPulse()
    {
    }
    
    public virtual void Start()
    {
    }
    
    public virtual void Update()
    {
        Vector3 p = default(Vector3);
        foreach (Touch evt in Input.touches)
        {
            if (evt.phase == TouchPhase.Began)
            {
                // This object's z is passed as the distance from the camera, which sets the depth
                // of the world point.
                p = Camera.main.ScreenToWorldPoint(new Vector3(evt.position.x, evt.position.y, transform.position.z));
                UnityEngine.Object.Instantiate(PulseObject, p, PulseObject.transform.rotation);
            }
        }
        if (Input.GetButtonDown("Fire1"))
        {
            // The mouse position has a z of 0, so this point is taken at zero distance from the
            // camera, unlike touch points.
            p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            UnityEngine.Object.Instantiate(PulseObject, p, PulseObject.transform.rotation);
        }
    }
}
