/*
 * Shows a days-left countdown while the current time lies between two parsed dates, and opens the
 * configured url when the object's collider is clicked or tapped. Outside that window the whole
 * object is deactivated in Awake.
 */
using System;
using UnityEngine;

[Serializable]
public class Kickstarter : MonoBehaviour
{
    public TextMesh text;
    public string startDate;
    public string endDate;
    public string url;

    #region Event Handlers
    public virtual void Awake()
    {
        // DateTime.Parse throws on text it cannot read, and its result depends on the current
        // culture.
        DateTime start = DateTime.Parse(startDate);
        DateTime end = DateTime.Parse(endDate);
        DateTime now = DateTime.Now;

        // The object stays visible only when start < now <= end.
        if(now <= start || now > end){
            Hide();
            return;
        }

        // Days truncates to whole days, and the +1 counts the partial day. For example, 2 days and
        // 5 hours left shows "3 DAYS LEFT!", and 5 hours left shows "1 DAY LEFT!".
        int days = (end - now).Days + 1;
        
        text.text = String.Format("{0} DAY{1} LEFT!", days, days != 1 ? "S" : String.Empty);
    }

    public virtual void Update()
    {
        Vector2 position = default(Vector2);
        bool pressed = false;

        // The editor uses mouse clicks. On a device, only the first touch counts, and only in the
        // frame it begins.
        if(Application.isEditor){
            if(Input.GetButtonDown("Fire1")){
                position = Input.mousePosition;
                pressed = true;
            }
        } else {
            if(Input.touchCount > 0){
                Touch touch = Input.touches[0];

                if(touch.phase == TouchPhase.Began){
                    position = touch.position;
                    pressed = true;
                }
            }
        }

        if(pressed){
            Ray ray = Camera.main.ScreenPointToRay(position);
            RaycastHit hit = default(RaycastHit);

            // Only a ray hitting this object's own collider within 100 units opens the url.
            if(this.collider.Raycast(ray, out hit, 100)){
                Application.OpenURL(url);
            }
        }
    }
    #endregion EventHandlers

    #region Public methods
    public virtual void Hide()
    {
        this.gameObject.SetActiveRecursively(false);
    }
    #endregion Public Methods
}
