/*
 * Follows the player from a fixed offset of (5, cameraDistance, -5) and looks at them every
 * physics step. The height climbs toward the target distance set by SetTargetCameraDistance.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour 
{
	private GameObject player;
	private bool cameraActive;
	
	float cameraDistance;
	float cameraTargetDistance;
	
	// Use this for initialization
	void Start () 
	{
		cameraActive = false;
		
		cameraDistance = 10.0f;
		cameraTargetDistance = 10.0f;
	}
	
	public void SetTargetCameraDistance(float value)
	{
		cameraTargetDistance = value;
	}
	
	public void Activate(GameObject playerObject)
	{
		player = playerObject;
		cameraActive = true;
		
		// Activate places the camera at height 10 immediately, whatever cameraDistance holds.
		gameObject.transform.position = player.transform.position + new Vector3(5.0f, 10.0f, -5.0f);
		gameObject.transform.LookAt(player.transform);
	}
	
	public void Deactivate()
	{
		cameraActive = false;
	}
	
	void FixedUpdate() 
	{
		if (cameraActive)
		{
			gameObject.transform.position = player.transform.position + new Vector3(5.0f, cameraDistance, -5.0f);
			gameObject.transform.LookAt(player.transform);
			
			// The height only rises, by 0.05 per sixtieth of a second (3 units/s); it can
			// overshoot by one step, and lowering the target does not bring it down.
			if (cameraDistance < cameraTargetDistance)
			{
				cameraDistance += 0.05f * Time.deltaTime * 60;
			}
		}
	}
}
