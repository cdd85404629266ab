/*
 * Lets touch input tilt and scale the object it sits on, when the parent tracking handler allows
 * it. A single touch or a held mouse button adds drag to two angles, clamps them and applies them
 * as local rotation around X and Z. Two touches turn the change in finger spread into a clamped
 * uniform scale. Each gesture raises its event every frame it is active, and the angles reset to
 * zero on enable.
 */
using UnityEngine;
using Vuforia;
 
[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
[RequireComponent(typeof(MagnetAndZoomActivator))]
public class MouseOrbit : MonoBehaviour
{
	public float xSpeed = 12.0f;
	public float ySpeed = 12.0f;
 
	[Space(10f)]
	public float yMinLimit = -45f;
	public float yMaxLimit = 0f;
	[Space(10f)]
	public float xMinLimit = -45f;
	public float xMaxLimit = 45f;
	
	[Space(15f)]
	public float zoomSpeed = 0.0013f;
	public float _MINSCALE = 1.0f;
	public float _MAXSCALE = 2.0f;
		
	
	private float x = 0.0f;	
	private float y = 0.0f;
	
	private bool useMagnetAndZoom;

	[field: HideInInspector] public event System.Action HorizontalSwipe;
	[field: HideInInspector] public event System.Action VerticalSwipe;
 
 
    private void OnEnable()
    {
		x = 0;
		y = 0;
    }
	
	private void Start()
	{	
		if(GetComponentInParent<TrackableEventHandler>() != null)
		{
			// The flag is read once, at Start; without a parent handler it stays false and
			// LateUpdate does nothing.
			useMagnetAndZoom = GetComponentInParent<TrackableEventHandler>().useMagnetAndZoom;
		}
	}
	
	void LateUpdate()
	{

		if(!useMagnetAndZoom)
		{
			return;
		}

		Quaternion rotation = new Quaternion();

		// Horizontal drag is reversed unless the front camera is active.
		int sign = ((VuforiaBehaviour.Instance.currentCameraDirection == CameraDevice.CameraDirection.CAMERA_FRONT ? 1 : -1));
		
		if(Input.touchCount == 1 || Input.GetMouseButton(0))
		{				
			Touch touch = Input.touchCount > 0 ? Input.GetTouch(0) : new Touch();
			
			// Angles change only on a moved touch; with the mouse alone there are no touches, so
			// the current rotation is just reapplied.
			if (Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Moved)
			{
				// Dividing by one percent of the screen width scales the drag to the screen; e.g.
				// an axis value of 5 on a 1000-pixel-wide screen gives 0.5 × xSpeed.
				x += (float)((Input.GetAxis("Mouse X") / (Screen.width * 0.01))) * xSpeed * sign;
				y += (float)((Input.GetAxis("Mouse Y") / (Screen.height * 0.01))) * ySpeed;
				
				y = ClampAngle(y, yMinLimit, yMaxLimit);
				x = ClampAngle(x, xMinLimit, xMaxLimit);
			}						
			
			
			transform.localRotation = Quaternion.Euler(y, 0, x);
						
			// Raised every frame this branch runs, even when the finger does not move.
			OnHorizontalSwipe();
		}
		if (Input.touchCount == 2)
		{
				Touch touchZero = Input.GetTouch(0);
				Touch touchOne = Input.GetTouch(1);

				//определяем, как двигались тачи по экрану
				Vector2 touchZeroMove = touchZero.position - touchZero.deltaPosition;
				Vector2 touchOneMove = touchOne.position - touchOne.deltaPosition;

				//дистанции до тачей ПРЕДЫДУЩИЙ кадр и ТЕКУЩИЙ временные
				float distanceBetweenTouchMove = (touchZeroMove - touchOneMove).magnitude;
				float distanceBetweenTouch = (touchZero.position - touchOne.position).magnitude;

				//определяем дистанцию которую тачи "съели"(по формулам пифагора)
				float distanceMove = distanceBetweenTouchMove - distanceBetweenTouch;

				// zoomSpeed - чувствительность
				float newScale = transform.localScale.x - distanceMove*zoomSpeed;

				// The new scale is the x scale minus the spread change times zoomSpeed; e.g.
				// fingers closing from 300 to 200 pixels lower it by 0.13, and the result is then
				// kept within _MINSCALE to _MAXSCALE.
				newScale = UnityEngine.Mathf.Clamp(newScale, _MINSCALE, _MAXSCALE);

				transform.localScale = Vector3.one * newScale;
			
			OnVerticalSwipe();
				
		}
	}
	
	public static float ClampAngle(float angle, float min, float max)
    {
        // An angle beyond a full turn is shifted by 360 once before clamping, e.g. 370 becomes 10.
        if (angle < -360)
         angle += 360;
        if (angle > 360)           
         angle -= 360;
        return Mathf.Clamp (angle, min, max);
	}

	private void OnVerticalSwipe()
	{
		if(VerticalSwipe != null)
		{
			VerticalSwipe();
		}
	}

	private void OnHorizontalSwipe()
	{
		if(HorizontalSwipe != null)
		{
			HorizontalSwipe();
		}
	}

}
