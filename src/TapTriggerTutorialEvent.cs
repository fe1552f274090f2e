/*
 * Fires the tutorial trigger when this object is clicked, or when a new first touch hits its 2D
 * collider while not over a UI element.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TapTriggerTutorialEvent : TriggerTutorialEvent
{
    private void OnMouseDown()
    {
        FireEvent();
    }

    private void Update()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // A zero-length raycast at the touch's world point returns the collider lying
                // under it.
                var objectTouched = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position), Vector2.zero);
                if (objectTouched.collider != null)
                {
                    if (objectTouched.collider.gameObject == gameObject)
                    {
                        if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                        {
                            FireEvent();
                        }
                    }
                }
            }
        }
    }
}
