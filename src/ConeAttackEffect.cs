/*
 * Hits every enemy within a radius and inside an angular cone centred on the line from attacker to
 * target, measured in the XZ plane. Damage is rolled once per Execute and shared by all enemies
 * hit, each resolved as physical through CombatHandler.ResolveAttack.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConeAttackEffect : AttackEffect
{
	private float damageModifier;
	
	private float radius;
	private float angle;
	
	public float DamageModifier
	{
		set { this.damageModifier = value;}
	}
	
	public float Radius
	{
		set { this.radius = value; }
	}
	
	public float Angle
	{
		set { this.angle = value; }
	}
	
	public ConeAttackEffect()
	{
		this.damageModifier = 1;
	}
	
	public override void Execute(GameObject attacker, GameObject defender)
	{
		// Random.Range with floats includes both ends; one roll plus the flat Attack stat applies
		// to every enemy in the cone.
		float damageDone =  Random.Range(attacker.GetComponent<StatHolder>().MinBaseAttack, attacker.GetComponent<StatHolder>().MaxBaseAttack) + attacker.GetComponent<StatHolder>().Attack;
		
		Vector2 attackerPosition = new Vector2(attacker.transform.position.x, attacker.transform.position.z);
		Vector2 defenderPosition = new Vector2(defender.transform.position.x, defender.transform.position.z);
		Vector2 directionVector = defenderPosition - attackerPosition;
		
		// The facing comes from the target's position, so the cone always points at the chosen
		// defender.
		float attackerFaceAngle = Mathf.Atan2(directionVector.y, directionVector.x);
		
		List<GameObject> enemyList = LumiaCore.EnemyList;
		
		foreach(GameObject enemy in enemyList)
		{
			Vector2 enemyPosition = new Vector2(enemy.transform.position.x, enemy.transform.position.z);
			
			// Strictly inside the radius; with radius left at its default of zero nothing is hit.
			if(LumiaMath.DistanceSquared(attackerPosition, enemyPosition) < (radius * radius))
			{
				Vector2 direction = enemyPosition - attackerPosition;
				float enemyAngle = Mathf.Atan2(direction.y, direction.x);
				// Wrapped to within pi of the facing, so a cone across the negative x axis is whole.
				if(enemyAngle - attackerFaceAngle > Mathf.PI) enemyAngle -= 2 * Mathf.PI;
				if(attackerFaceAngle - enemyAngle > Mathf.PI) enemyAngle += 2 * Mathf.PI;
				
				// angle is the full cone width in radians, so an Angle of 1 accepts enemies up to
				// 0.5 radian either side of the facing.
				if(enemyAngle > attackerFaceAngle - (angle * .5f) && enemyAngle < attackerFaceAngle + (angle * .5f))
				{
					
					CombatHandler.ResolveAttack(damageDone * damageModifier, DamageType.Physical, attacker, enemy);
				}
			}
		}
	}
}
