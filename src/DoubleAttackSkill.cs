/*
 * Gives a level × 5 percent chance of a follow-up auto attack, splitting the first attack's base
 * delay 80/20: BaseDelay 2 gives Delay 1.6 and the follow-up 0.4; attacks must be non-empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class DoubleAttackSkill : PassiveSkill {
	public DoubleAttackSkill()
	{
	}

	public override void ApplyOffensiveEffect(List<Attack> attacks)
	{
		int percentageChance = this.level * 5;

		if(Random.Range(0, 100) < percentageChance)
		{
			attacks[0].Delay = attacks[0].BaseDelay * .8f;
			Attack secondaryAttack = CombatHandler.GetAttack(AttackName.AutoAttack);
			secondaryAttack.BaseDelay = attacks[0].BaseDelay * .2f;
			attacks.Add(secondaryAttack);
		}
	}
}
