/*
 * Chains an attack to one random enemy near the attacker, other than the defender, dealing
 * physical damage that always hits and showing flash and spark particles on it. The defender
 * itself is not struck here.
 */
using System.Collections.Generic;
using UnityEngine;

public class SparkAttackEffect : AttackEffect {

	private float damageModifier;
	/// <summary>
	/// Radius on the XZ plane, compared squared; it starts at 0, so no enemy qualifies until Range
	/// is set.
	/// </summary>
	private float range;
	
	public float DamageModifier
	{
		set 
		{
			damageModifier = value;
		}
	}
	
	public float Range {
		set {
			range = value;
		}
	}
	
	public SparkAttackEffect(){
		
		damageModifier = 1f;
	}
	
	public override void Execute (GameObject attacker, GameObject defender) {
		
		// The float Random.Range includes both ends, so base 3 to 5 plus Attack 2 gives 5 to 7.
		float attackDamage = Random.Range(attacker.GetComponent<StatHolder>().MinBaseAttack, attacker.GetComponent<StatHolder>().MaxBaseAttack) + attacker.GetComponent<StatHolder>().Attack;
		Vector2 attackerPos = new Vector2(attacker.transform.position.x, attacker.transform.position.z);
		
		Vector2 defenderPos = new Vector2(defender.transform.position.x, defender.transform.position.z);
		//Target another enemy in the area around the attacker as long as the attacker transfers the attack.
		
		List<GameObject> enemyTargets = LumiaCore.EnemyList;
		List<GameObject> viableEnemies = new List<GameObject>();
		
		foreach(GameObject enemyIter in enemyTargets)
		{
			Vector2 enemyPos = new Vector2(enemyIter.transform.position.x, enemyIter.transform.position.z);
			
			if(enemyIter != defender && LumiaMath.DistanceSquared(attackerPos, enemyPos) < (range * range))
			{
				viableEnemies.Add(enemyIter);
			}
		}
		
		if(viableEnemies.Count > 0)
		{
			GameObject enemyTarget;
			// The int overload excludes its upper bound, so any index from 0 to Count-1 can be
			// picked.
			enemyTarget = viableEnemies[Random.Range(0, viableEnemies.Count)];
			CombatHandler.ResolveAttack(attackDamage * damageModifier, DamageType.Physical, attacker, enemyTarget, CombatFlag.AlwaysHits);
			EffectHandler.GenerateParticleEffect(ParticleEffectName.Flash, enemyTarget.transform.position);
			EffectHandler.GenerateParticleEffect(ParticleEffectName.Sparks, enemyTarget.transform.position);		
		
		}
	}
}
