/*
 * When it starts, shrinks its GameObject to zero scale at the set speed with iTween, then destroys
 * the object from the completion callback.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ClickObject : MonoBehaviour
{
    public float speed;
    
    public ClickObject()
    {
        speed = 3;
    }
    
    public virtual void Start()
    {
        Vector3 end = new Vector3(0, 0, 0);
        iTween.ScaleTo(gameObject, new Hashtable
                {
                    { "scale", end },
                    { "speed", speed },
                    { "oncomplete", "Destroy" }
                });
    }
    
    /// <summary>
    /// Named by the oncomplete entry, which iTween calls on this GameObject by name.
    /// </summary>
    public virtual void Destroy()
    {
        UnityEngine.Object.Destroy(gameObject);
    }
}
