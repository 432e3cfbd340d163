using UnityEngine;

public class FaceCameraScript : MonoBehaviour {
	GameObject camera;
	float counter;
	// Use this for initialization
	void Start()
	{
		camera = GameObject.Find("Main Camera");
		gameObject.transform.LookAt(camera.transform);
	}
	
	// Update is called once per frame
	void Update () 
	{
		gameObject.transform.LookAt(camera.transform);
		// Tips the sprite a further 90 degrees about its local X axis after it faces the camera.
		gameObject.transform.Rotate(new Vector3(90.0f, 0, 0));
	}
}
