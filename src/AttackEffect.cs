/*
 * Base attack effect whose Execute does nothing until a subclass overrides it.
 */
using UnityEngine;

public class AttackEffect
{	
	public AttackEffect()
	{
		
	}
	
	public virtual void Execute(GameObject attacker, GameObject defender)
	{
		
	}
	
	void Update()
	{	
		
	}
}
