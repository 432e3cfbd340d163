using UnityEngine;

/// <summary>
/// The Reaper's class skill: a shockwave around the attacker that hits every enemy in its radius.
/// Charging (hold the right mouse button up to 2 s) widens the radius and raises the damage; it
/// fires on release with the charge so far, or by itself once fully charged.
/// </summary>
public class Impact : ClassSkill
{
	private float minRadius;
	private float maxRadius;
	private float minDamageModifier;
	private float maxDamageModifier;

	public Impact()
	{
		chargeUpTime = 2f;
		cooldown = 8f;
		requiresTarget = false;

		minRadius = 3f;
		maxRadius = 7f;
		minDamageModifier = 1f;
		maxDamageModifier = 2.5f;
	}

	/// <summary>
	/// Radius and damage modifier go linearly with the charge: 3 units and 1x uncharged, 7 units
	/// and 2.5x fully charged. All hits share one attack roll.
	/// </summary>
	public override bool Execute(GameObject attacker, GameObject defender)
	{
		// Read before base.Execute, which resets the charge.
		float radius = Mathf.Lerp(minRadius, maxRadius, Progress);
		float damageModifier = Mathf.Lerp(minDamageModifier, maxDamageModifier, Progress);

		StatHolder attackerStats = attacker.GetComponent<StatHolder>();
		float atk = Random.Range(attackerStats.MinBaseAttack, attackerStats.MaxBaseAttack) + attackerStats.Attack;

		// World z goes into y so the distance check works on the ground plane.
		Vector2 attackerPosition = new Vector2(attacker.transform.position.x, attacker.transform.position.z);

		foreach (GameObject enemy in LumiaCore.EnemyList)
		{
			Vector2 enemyPosition = new Vector2(enemy.transform.position.x, enemy.transform.position.z);
			if (enemy.GetComponent<StatHolder>().Alive && LumiaMath.DistanceSquared(attackerPosition, enemyPosition) < radius * radius)
			{
				CombatHandler.ResolveAttack(atk * damageModifier, DamageType.Physical, attacker, enemy);
			}
		}

		EffectHandler.GenerateParticleEffect(ParticleEffectName.PhantasmagoriaEffect, attacker.transform.position);

		base.Execute(attacker, defender);
		return true;
	}
}
