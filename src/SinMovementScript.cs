using UnityEngine;

public class SinMovementScript : MonoBehaviour {

    private float counter;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Scaling by 60 keeps the phase speed the same as 0.1 per frame at 60 frames per second.
        counter = counter + 0.1f * Time.deltaTime * 60;
        // Offsets are added to the current position each frame, so the object bobs around its
        // start point without a stored base height.
        gameObject.transform.position = gameObject.transform.position + (new Vector3(0, Mathf.Sin(counter), 0) * 0.01f);
	}
}
