/*
 * Makes an obstacle blink for BlinkTime seconds, then shows FinalSprite and its children, plays
 * its sound and moves it left at ObjectSpeed units per second. It awards pointValue when the
 * vehicle's shadow enters its trigger.
 */
using UnityEngine;

public class WallObstacle : MonoBehaviour {

	public Sprite BlinkSprite;
	public Sprite FinalSprite;

	public double BlinkTime = 2;//Timeblink in seconds
	public float ObjectSpeed = 1;
	public bool activateChilds = true;


	/// <summary>
	/// The renderer toggles every 0.15 s, so the default 2 s blink gives about 13 toggles, and the
	/// obstacle stays still meanwhile.
	/// </summary>
	double BlinkFrequency = 0.15f; 


	double StartTime ;
	double NextBlink ;

	bool inBlink = true;

	[HideInInspector]
	public bool inPlay = true;

	public AudioSource audioEffect;

	[HideInInspector]
	public bool MuteSound = false;

	public GameObject vehicle;

	public int pointValue = 0;

    private float deathTime;

	// Use this for initialization
	void Start () {

		StartTime = Time.time + BlinkTime;
		NextBlink = Time.time + BlinkFrequency; 

		if(activateChilds)
		{
			for (int i = 0; i < transform.childCount; i++) {
				transform.GetChild(i).transform.renderer.enabled = false;	
			}
		}

       // The lifetime is fixed at four seconds, and RestartObject does not extend it.
       deathTime = Time.time + 4; 

	}

	public void RestartObject()
	{
		// Restarts the blink from the current time with BlinkSprite, so the object can be reused
		// without running Start again.
		StartTime = Time.time + BlinkTime;
		NextBlink = Time.time + BlinkFrequency; 
		inBlink = true;
		GetComponent<SpriteRenderer>().sprite = BlinkSprite;
	}
	
	// Update is called once per frame
	void Update () {


		if(!inPlay)
		{
			transform.renderer.enabled = true;
			GetComponent<SpriteRenderer>().sprite = FinalSprite;		
			
			if(activateChilds)
			{
				for (int i = 0; i < transform.childCount; i++) {
					transform.GetChild(i).transform.renderer.enabled = true;	
				}
			}	

			return;
		}
	

		if (inBlink && NextBlink < Time.time) {
		  	transform.renderer.enabled = !transform.renderer.enabled;
			NextBlink = Time.time + BlinkFrequency;
		}


		// Runs once at the end of the blink, since it clears inBlink. The sound starts only if it
		// is not already playing.
		if (StartTime < Time.time && inBlink) {
			transform.renderer.enabled = true;
			inBlink = false;
			GetComponent<SpriteRenderer>().sprite = FinalSprite;

			for (int i = 0; i < transform.childCount; i++) {
				transform.GetChild(i).transform.renderer.enabled = true;	
			}

			if(audioEffect != null && !MuteSound)
			{
				audioEffect.volume = 0.15f;

				if(!audioEffect.isPlaying)
				   audioEffect.Play();
				audioEffect.loop = false;
			}
		}


		if (!inBlink) {
			float speed = TimeFactionElapsed() * ObjectSpeed;
			transform.position -= new Vector3 (speed,0,0);
		}

        // This check comes after the inPlay return, so a stopped obstacle is shown and frozen but
        // not removed here.
        if (deathTime < Time.time)
        {
            DestroyImmediate(this.gameObject);
        }
	}

	void OnTriggerEnter2D(Collider2D other) {


        if (other.gameObject.tag == "VehicleShadow" && vehicle != null )
		{
			vehicle.GetComponent<MoveHoverCraft>().MakePoint(pointValue, true);
		}
		
	}

	float TimeFactionElapsed() {
		return Time.smoothDeltaTime ;
	}
}
