/*
 * Keeps the object's child count at or below childLimit by destroying its lowest-indexed children
 * every frame.
 */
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
            // Example: with a limit of 10 and 13 children this gives 4, so the loop runs for i = 1
            // to 3 and destroys children 0, 1 and 2. Destroy takes effect at the end of the frame,
            // so the indices do not shift during the loop.
            int objectsToDelete = gameObject.transform.childCount - childLimit + 1;
            for(int i = 1; i < objectsToDelete; i++){
                Destroy(gameObject.transform.GetChild(i - 1).gameObject);
            }
        }
    }
    #endregion Event Handlers

}
