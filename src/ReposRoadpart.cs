/*
 * Scrolls a road piece left at vehicleSpeed units per second, scaled by the smoothed frame time,
 * and loops it by jumping it behind otherBackground when needed.
 */
using UnityEngine;

public class ReposRoadpart : MonoBehaviour
{

	float startPoint;
	float speed;
	float reset = -30;

	public float vehicleSpeed;

	public bool posOnStart = false;

	public GameObject otherBackground;

	public bool inPlay = true;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if (!inPlay)
			return;

		SpriteRenderer startImage = otherBackground.GetComponent<SpriteRenderer>();

		startPoint = otherBackground.transform.position.x + startImage.bounds.size.x;

		// A piece jumps once its x reaches reset (-30) or when posOnStart asks for it. It lands at
		// the other piece's x plus its sprite width, so with x 10 and width 20 it goes to 30.
		if(transform.position.x <= reset || posOnStart)
		{
			transform.position = new Vector3(startPoint, transform.position.y, transform.position.z);
			posOnStart = false;
		}

		speed = TimeFactionElapsed () * vehicleSpeed;
		transform.position -= new Vector3 (speed ,0,0);
	
	}

	float TimeFactionElapsed() {
		return Time.smoothDeltaTime;
	}
}
