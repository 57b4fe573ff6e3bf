using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

/// <summary>
/// Every frame, also in edit mode, draws a yellow debug ray 1000 units long from the main camera
/// through each current touch.
/// </summary>
[Serializable]
[ExecuteInEditMode()]
public class Test : MonoBehaviour
{
    public Test()
    {
    }
    
    public virtual void Update()
    {
        foreach (Touch evt in Input.touches)
        {
            Ray r = Camera.main.ScreenPointToRay(evt.position);
            Debug.DrawRay(r.origin, r.direction * 1000, Color.yellow);
        }
    }
}
