// Replacement for the touch-controls kit (JoystickCircle, ControllerGUIButton), working from the
// touches that Input holds and the control's own Collider2D.
using UnityEngine;

/// <summary>
/// Follows a touch that begins inside its collider. outputAngleRad is 0 up, positive to the right,
/// negative to the left and ±π down; outputForce is the distance from the centre over the radius
/// (half the collider's width), at most 1. Both are 0 with no touch.
/// </summary>
public class JoystickCircle : MonoBehaviour
{
	public float outputAngleRad;
	public float outputForce;
	int finger = -1;

	void Update()
	{
		outputAngleRad = 0;
		outputForce = 0;
		Collider2D area = GetComponent<Collider2D>();
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			Vector2 point = Camera.main.ScreenToWorldPoint(touch.position);
			if (touch.phase == TouchPhase.Began && area.OverlapPoint(point))
				finger = touch.fingerId;
			if (touch.fingerId != finger)
				continue;
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				finger = -1;
				continue;
			}
			Vector2 d = point - (Vector2)transform.position;
			outputAngleRad = Mathf.Atan2(d.x, d.y);
			outputForce = Mathf.Min(1, Mathf.Sqrt(d.x * d.x + d.y * d.y) / (area.size.x / 2));
		}
	}
}

/// <summary>
/// When a touch begins on its collider, sends functionTouchDown to scriptControllerGUI.
/// </summary>
public class ControllerGUIButton : MonoBehaviour
{
	public MonoBehaviour scriptControllerGUI;
	public string functionTouchDown;

	void Update()
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			if (touch.phase == TouchPhase.Began && GetComponent<Collider2D>().OverlapPoint(Camera.main.ScreenToWorldPoint(touch.position)))
				scriptControllerGUI.SendMessage(functionTouchDown);
		}
	}
}
