using UnityEngine;

public class BossCameraScript : MonoBehaviour 
{
	private bool activated;
	
	// Use this for initialization
	void Start () 
	{
		activated = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Latches on: the first time the local player comes within 15 units, the camera switches
		// to boss mode once.
		if (!activated && LumiaCore.Player != null)
		{
			if (LumiaMath.DistanceSquared(gameObject.transform.position, LumiaCore.Player.transform.position) < (15.0f * 15.0f))
			{	
				activated = true;
				PlayerHandler.SetCameraForBoss();
			}
		}
	}
}
