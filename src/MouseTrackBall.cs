/*
 * Orbits this object around a target while the left mouse button is held or the screen is touched.
 * Drag deltas turn yaw and pitch angles, pitch is clamped, and the rotation eases toward them; the
 * position is then the target's plus shift turned by that rotation. With no input nothing moves,
 * so an ease in progress stops where it is.
 */
using UnityEngine;

public class MouseTrackBall : MonoBehaviour
{
    public Transform target;
	private  float x = 0f;
	private  float y = 0f;
	
	public Vector3 shift = Vector3.zero;
	
    public float xSpeed = 30f;
    public float ySpeed = 30f;
 
    public float yMinLimit = -10;
    public float yMaxLimit = 30;
	
	private bool isFirstTouch = true;
	
	public float damping = 5f;
	
	private Vector3 latePos = Vector3.zero;
	
    void Start ()
    {
        Vector3 angles = transform.eulerAngles;
        
        x = angles.y;
        y = angles.x;
 
        // Make the rigid body not change rotation
        if (rigidbody) {
            rigidbody.freezeRotation = true;
        }
    }
 
    void LateUpdate ()
    { 
		if(UIProxy.Inst.PLAZA_ClickMotorView()){
			return;
		}
      	
		if(target){
			if (Input.GetMouseButton(0) || Input.touchCount>0) {
				Vector3 tempPos = Input.mousePosition;
				
				// On the frame the button goes down, latePos is set to tempPos, so that frame
				// adds no rotation.
				if(Input.GetMouseButtonDown(0))
					latePos = tempPos;
				
				if(isFirstTouch){
					latePos = tempPos;
				}
				
				
				float deltaX = tempPos.x - latePos.x;
				float deltaY = tempPos.y - latePos.y;
				
				if(Input.touchCount>0)
				{
					deltaX = Input.GetTouch(0).deltaPosition.x;
					deltaY = Input.GetTouch(0).deltaPosition.y;
				}
				
				isFirstTouch = false;
				// Each pixel turns 0.02 times the speed in degrees: a 10-pixel drag at xSpeed 30
				// adds 6 degrees of yaw. Upward drags lower y.
				x += deltaX*xSpeed*0.02f;
				y -= deltaY*ySpeed*0.02f;
				y = ClampAngle(y, yMinLimit, yMaxLimit);
				
				Quaternion rotation = Quaternion.Euler(y, x, 0);
				// At 60 fps with damping 5, each frame covers about 8% of the remaining angle.
				transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
				
				transform.position =  target.position + transform.rotation*shift;
				
				latePos = tempPos;
			}
		}
    }
	
	 /// <summary>
	 /// Wraps once by 360 and then clamps, e.g. 370 becomes 10, which stays 10 within -10..30.
	 /// </summary>
	 static float ClampAngle (float angle, float min, float max) {
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp (angle, min, max);
	}
}
