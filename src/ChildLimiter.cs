using System;
using UnityEngine;

[Serializable]
public class ChildLimiter : MonoBehaviour
{
    public int childLimit;

    public ChildLimiter()
    {
        childLimit = 10;
    }

    #region Event Handlers
    public virtual void Update()
    {
        if(gameObject.transform.childCount > childLimit){
            // Counts one beyond the excess because the loop below starts at 1.
            int objectsToDelete = gameObject.transform.childCount - childLimit + 1;
            // Index 0 of this list is this object's own transform, so deletion starts at index 1.
            Transform[] childList = gameObject.GetComponentsInChildren<Transform>();

            for(int i = 1; i < objectsToDelete; i++){
                Destroy(childList[i].gameObject);
            }
        }
    }
    #endregion Event Handlers

}
