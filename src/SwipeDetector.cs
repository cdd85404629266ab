/*
 * Reports horizontal swipes made between a mouse press and release over this object's collider.
 */
using UnityEngine;

public class SwipeDetector : MonoBehaviour {

    public float horizontalSwipeLength;
    public float verticalSwipeLength;

    public System.Action OnHirizontalSwipeRight;
    public System.Action OnHirizontalSwipeLeft;


    Vector3 startSwipePos;

    public void OnMouseDown()
    {
        startSwipePos = Input.mousePosition;
    }

    public void OnMouseUp()
    {
        // Start minus end is positive when the pointer moved left: with a length of 100, going
        // from x 500 to 350 gives 150, a left swipe.
        if((startSwipePos - Input.mousePosition).x > horizontalSwipeLength)
        {
            if (OnHirizontalSwipeLeft != null)
                OnHirizontalSwipeLeft();
        }

        if ((startSwipePos - Input.mousePosition).x < -1 * horizontalSwipeLength)
        {
            if (OnHirizontalSwipeRight != null)
                OnHirizontalSwipeRight();
        }
    }

	
}
