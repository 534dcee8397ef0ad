/*
 * Shows boardText on the child named Velocidade, then slides the board left at ObjectSpeed units
 * per second and destroys it three seconds after Start.
 */
using UnityEngine;

public class boardScoreControl : MonoBehaviour {

	public float ObjectSpeed = 1;
	public string boardText = string.Empty;   

    private float deathTime;

	public bool inPlay = true;

	// Use this for initialization
	void Start () 
    {

		transform.FindChild ("Velocidade").GetComponent<tk2dTextMesh> ().text = boardText;

        deathTime = Time.time + 3;
	}
	
	// Update is called once per frame
	void Update () 
    {

        // While inPlay is false the board neither moves nor expires, since the lifetime check is
        // skipped too.
        if (!inPlay)
            return;

        float speed = TimeFactionElapsed() * ObjectSpeed;
        transform.position -= new Vector3(speed, 0, 0);

        if (deathTime < Time.time)
        {
			
            DestroyImmediate(this.gameObject);
        }

	}

	float TimeFactionElapsed() {
		return Time.smoothDeltaTime ;
	}

}
