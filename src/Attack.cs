/*
 * Bundles the effects, sound and particle effect of one attack. Each AddEffects call appends a new
 * level holding the given effects. Execute runs the effects of the current level, plays the sound
 * if one is set, spawns the on-hit particle effect and, when the attacker is the local player,
 * grows the chain. level stays 0 in this class, so only the first AddEffects call's effects are
 * executed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Attack
{
	/// <summary>
	/// One inner list per level, in the order AddEffects was called.
	/// </summary>
	private List<List<AttackEffect>> attackLevelList;
	public AttackName AttackName;
	private string soundEffect = string.Empty;
	private float baseDelay;
	private float delay;
	public float Cooldown;
	private int level;
	private ParticleEffectName onHitEffect;
	private bool targetedParticleEffect;
	private AttackType attackType;
	private int chain;
	
	public string SoundEffect { set { soundEffect = value; } }
	
	/// <summary>
	/// Setting BaseDelay also resets Delay to the same value.
	/// </summary>
	public float BaseDelay { get { return baseDelay; } set { baseDelay = value; delay = value; } }
	public float Delay { get { return delay; } set { delay = value; } }
	public AttackType AttackType { get { return attackType; } set { attackType = value; } }
	public bool TargetedParticleEffect { get { return targetedParticleEffect; } set { targetedParticleEffect = value; } }
	public ParticleEffectName OnHitEffect { get { return onHitEffect; } set { onHitEffect = value; } }
	
	public int Chain { get { return chain; } set { chain = value; } }
	
	public Attack()
	{
		attackLevelList = new List<List<AttackEffect>>();
		level = 0;
		onHitEffect = ParticleEffectName.None;
		chain = 1;
		targetedParticleEffect = false;
	}
	
	public void AddEffects(params AttackEffect[] attackEffects)
	{	
		attackLevelList.Add(new List<AttackEffect>());
		
		foreach (AttackEffect attackEffect in attackEffects)
		{
			attackLevelList[attackLevelList.Count - 1].Add(attackEffect);
		}		
	}
	
	public void Execute(GameObject attacker, GameObject defender)
	{
		// AddEffects must have been called at least once, or indexing level 0 throws.
		foreach (AttackEffect attackEffect in attackLevelList[level])
		{
			attackEffect.Execute(attacker, defender);
		}
		
		if (soundEffect != string.Empty)
		{
			SoundHandler.Play(soundEffect);
		}
		
		if (onHitEffect != ParticleEffectName.None )
		{
			// A targeted effect runs from the attacker to the defender's x and z at the attacker's
			// height; otherwise it spawns at the defender.
			if (targetedParticleEffect)
			{
				EffectHandler.GenerateParticleEffect(onHitEffect, attacker.transform.position, 
													 new Vector3(defender.transform.position.x, attacker.transform.position.y, defender.transform.position.z));
			}
			else
			{
				EffectHandler.GenerateParticleEffect(onHitEffect, defender.transform.position);
			}
		}
		
		if (attacker == LumiaCore.Player)
		{
			// chain starts at 1, so each player hit adds one to the chain; 0 leaves the chain
			// untouched.
			if (chain > 0)
			{
				ChainHandler.IncreaseChain(chain);
			}
		}
	}
	
	void Update()
	{	
		
	}
}
