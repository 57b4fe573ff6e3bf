/*
 * Turns editor mouse clicks or device touches into hits. It converts the screen point to world
 * space, searches a sphere of radius detectionRange and sends OnHit to the nearest collider whose
 * renderer is enabled. When nothing qualifies, it sends FalseHit with the world position to this
 * object and its ancestors.
 */
using System;
using UnityEngine;

[Serializable]
public class PressDetection : MonoBehaviour
{
    /// <summary>
    /// Private and set only in the constructor, so the inspector cannot change it. It is the
    /// world-space search radius.
    /// </summary>
    private float detectionRange;
    public GameObject debugPrefab;
    public bool drawObject;

    public PressDetection()
    {
        detectionRange = 60;
    }

    private Vector3 _lastPosition;

    #region Event Handlers
    public virtual void Update()
    {
        if(Application.isEditor){
            if(Input.GetButtonDown("Fire1")){
                if(!_detectHit(Input.mousePosition)){
                    _falseHit(Input.mousePosition);
                }
            }
        }
        else{
            Touch[] touches = Input.touches;

            for(int i = 0, c = touches.Length; i < c; i++){
                // Only the Began and Stationary phases pass, so a finger held still triggers
                // detection again every frame.
                if(touches[i].phase != TouchPhase.Ended &&
                   touches[i].phase != TouchPhase.Moved &&
                   touches[i].phase != TouchPhase.Canceled){

                    if(!_detectHit(touches[i].position)){
                        _falseHit(touches[i].position);
                    }
                }
            }
        }
    }

    private void _falseHit(Vector2 inputPosition)
    {
        Vector3 worldPosition = Camera.main.ScreenToWorldPoint(
            new Vector3(inputPosition.x, inputPosition.y, 0)
            );
        SendMessageUpwards("FalseHit", worldPosition, SendMessageOptions.DontRequireReceiver);
    }

    private bool _detectHit(Vector2 inputPosition)
    {
        Vector3 worldPosition = Camera.main.ScreenToWorldPoint(
            new Vector3(inputPosition.x, inputPosition.y, 0)
            );

        // Only when drawObject is set, draws a debug sphere sized to the detection diameter.
        if(drawObject) {
            GameObject debugSphere = (GameObject) Instantiate(debugPrefab, worldPosition, debugPrefab.transform.rotation);
           
            // The sphere is scaled to the diameter, twice the search radius.
            debugSphere.transform.localScale = new Vector3(detectionRange * 2, detectionRange * 2, detectionRange * 2);
        }

        Collider[] cols = Physics.OverlapSphere(worldPosition, detectionRange);

        int colCount = cols.Length;

        Collider ourHit = null;
        // The nearest collider wins. The starting value means any collider measured 3000 or more
        // units away is never chosen.
        float closestNote = 3000;

        for(int i = 0; i < cols.Length; i++){
            Collider currentHit = cols[i];

            // Colliders with a disabled renderer are ignored even when they lie inside the sphere.
            if(currentHit.renderer.enabled == false){
                colCount--;
            }
            else{
                float distance = Vector3.Distance(currentHit.transform.localPosition, worldPosition);

                if(distance < closestNote){
                    ourHit = currentHit;
                    closestNote = distance;
                }
            }
        }

        // Remembered only for drawing the gizmo.
        _lastPosition = worldPosition;

        if(ourHit){
            ourHit.SendMessage("OnHit", null, SendMessageOptions.DontRequireReceiver);
            
            return true;
        }

        return false;
    }
    
    public virtual void OnDrawGizmos () {
        // A zero position means no press has been recorded yet, so nothing is drawn until the
        // first press.
        if (_lastPosition != Vector3.zero) {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(_lastPosition, detectionRange);
        }

        Gizmos.color = new Color(1,1,1,0.1F);
    }
    #endregion Event Handlers
}
