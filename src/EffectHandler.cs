/*
 * Spawns particle effects on every networked peer. The static methods send an RPC to all peers
 * through the instance stored in Awake, passing the effect enum as an int. Each peer clones the
 * scene object named after that enum member, one unit above the given position and optionally
 * turned toward a target, and sets it to destroy itself when its particles finish.
 */
using UnityEngine;

public class EffectHandler : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so other scripts may call the static methods from their own Start.
	/// </summary>
	private static EffectHandler effectHandler;
	
	void Awake()
	{
		effectHandler = this;
	}

	public static void GenerateParticleEffect(ParticleEffectName effectName, Vector3 position)
	{
		effectHandler.networkView.RPC("NetworkGenerateParticleEffect", RPCMode.All, (int) effectName, position);
	}

	public static void GenerateParticleEffect(ParticleEffectName effectName, Vector3 position, Vector3 targetSpot)
	{
		effectHandler.networkView.RPC("NetworkGenerateParticleEffectTargeted", RPCMode.All, (int) effectName, position, targetSpot);
	}

	[RPC]
	public void NetworkGenerateParticleEffect(int effectNameID, Vector3 position)
	{
		// The template is found by name, so a scene object must be named exactly as the
		// ParticleEffectName member's ToString.
		GameObject particleEffectHolder = (GameObject) Instantiate(GameObject.Find(((ParticleEffectName) effectNameID).ToString()), position + new Vector3(0, 1, 0), new Quaternion());
		particleEffectHolder.GetComponent<ParticleAnimator>().autodestruct = true;
	}

	[RPC]
	public void NetworkGenerateParticleEffectTargeted(int effectNameID, Vector3 position, Vector3 targetSpot)
	{
		GameObject particleEffectHolder = (GameObject) Instantiate(GameObject.Find(((ParticleEffectName) effectNameID).ToString()), position + new Vector3(0, 1, 0), new Quaternion());
		particleEffectHolder.transform.LookAt(targetSpot); 
		particleEffectHolder.GetComponent<ParticleAnimator>().autodestruct = true;
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
