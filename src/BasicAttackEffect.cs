/*
 * Single-target physical hit. It rolls between the attacker's min and max base attack, adds
 * Attack, scales the sum by damageModifier (default 1) and hands the result to CombatHandler for
 * the defender.
 */
using UnityEngine;

public class BasicAttackEffect : AttackEffect 
{ 
	private float damageModifier;
	
	public float DamageModifier { set { damageModifier = value; } }
	
	public BasicAttackEffect()
	{
		damageModifier = 1.0f;
	}
	
	public override void Execute (GameObject attacker, GameObject defender)
	{
		float atk = Random.Range(attacker.GetComponent<StatHolder>().MinBaseAttack, attacker.GetComponent<StatHolder>().MaxBaseAttack) +
					attacker.GetComponent<StatHolder>().Attack;
			
		CombatHandler.ResolveAttack(atk * damageModifier, DamageType.Physical, attacker, defender);
	}
	
	void Update()
	{	
		
	}
}
