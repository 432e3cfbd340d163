/*
 * Deals physical damage to every enemy in LumiaCore.EnemyList that lies within radius of the
 * attacker, measured on the ground plane (x and z only). The attack value is rolled once per
 * Execute and shared by every hit, scaled by damageModifier (1 by default). The area is centred on
 * the attacker, not the defender.
 */
using UnityEngine;
using System.Collections.Generic;

public class AoEAttackEffect : AttackEffect 
{
	private float damageModifier;
	private float radius;
	
	public float DamageModifier { set { damageModifier = value; } }
	public float Radius { set { radius = value; } }
	
	public AoEAttackEffect()
	{
		damageModifier = 1.0f;
	}
	
	public override void Execute (GameObject attacker, GameObject defender)
	{
		float atk = Random.Range(attacker.GetComponent<StatHolder>().MinBaseAttack, attacker.GetComponent<StatHolder>().MaxBaseAttack) +
					attacker.GetComponent<StatHolder>().Attack;
		
		Vector2 attackerPosition = new Vector2(attacker.transform.position.x, attacker.transform.position.z);
		Vector2 defenderPosition = new Vector2(defender.transform.position.x, defender.transform.position.z);

		List<GameObject> enemyList = LumiaCore.EnemyList;
		foreach(GameObject enemy in enemyList)
		{
			Vector2 enemyPosition = new Vector2(enemy.transform.position.x, enemy.transform.position.z);
			// Compares squared distances, so radius 3 hits enemies with DistanceSquared under 9;
			// radius stays 0 unless set, and then nothing is hit.
			if (LumiaMath.DistanceSquared(attackerPosition, enemyPosition) < radius * radius)
			{
				CombatHandler.ResolveAttack(atk * damageModifier, DamageType.Physical, attacker, enemy);
			}
		}
	}
}
