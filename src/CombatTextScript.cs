/*
 * Moves floating combat text in an arc with slight random drift and, when its creator flags it,
 * destroys it once below y = -2.
 */
using UnityEngine;

public class CombatTextScript : MonoBehaviour {
	private Vector3 velocity;

	private float gravity;
	private bool shouldBeDestroyed;

	public bool ShouldBeDestroyed
	{
		set 
		{ 
			this.shouldBeDestroyed =  value; 
		}
	}

	// Use this for initialization
	void Start () {
		velocity = new Vector3(Random.Range(0, .01f), .2f, Random.Range(0, .01f));
		gravity = -.005f;
	}
	
	// Update is called once per frame
	void Update () {
		// Scaled by deltaTime × 60, so one step per frame at 60 fps; upward speed 0.2 falls by
		// 0.005 per step and peaks after 40 steps.
		velocity.y += gravity * Time.deltaTime * 60;		
		transform.position += velocity * Time.deltaTime * 60;

		if(shouldBeDestroyed)
		{
			if(transform.position.y < -2)
			{
				Destroy(this.gameObject);
			}
		}
	}
}
