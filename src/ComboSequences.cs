/*
 * Tracks the player's recent Slow and Fast attack inputs against fixed combo patterns.
 * CheckSequences advances or restarts every pattern on each input, and Update runs any completed
 * pattern's attacks, then resets all patterns so progress toward other combos is cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComboSequences : MonoBehaviour {
	List<Sequence> sequences;

	void Awake()
	{
	}

	// Use this for initialization
	void Start () 
	{
		sequences = new List<Sequence>();

		CreateAllSequences();
	}

	public void CreateAllSequences()
	{
		AttackType s = AttackType.Slow;
		AttackType f = AttackType.Fast;

		Sequence shadowCrescendo = new Sequence("Shadow Crescendo", f, f, s);
		shadowCrescendo.AddAttacks(AttackName.ShadowCone, AttackName.ShadowCone, AttackName.ShadowCone, 
		                           AttackName.ShadowCone, AttackName.ShadowCone);

		
		Sequence flameArrowAttack = new Sequence("Flame Arrow", s, f, f);
		flameArrowAttack.AddAttacks(AttackName.FlameArrowAttack, AttackName.FlameArrowAttack, AttackName.FlameArrowAttack);


		Sequence soulAttack = new Sequence("Soul Impact", f, s, f, s);
		soulAttack.AddAttacks(AttackName.SoulAttack, AttackName.SoulAttack, AttackName.SoulAttack, AttackName.SoulAttack);


		Sequence phantasmagoriaAttack = new Sequence("Phantasmagoria", s, s, f, s);
		phantasmagoriaAttack.AddAttacks(AttackName.PhantasmagoriaAttack, AttackName.PhantasmagoriaAttack, AttackName.PhantasmagoriaAttack);


		sequences.Add(shadowCrescendo);
		sequences.Add(flameArrowAttack);
		sequences.Add(soulAttack);
		sequences.Add(phantasmagoriaAttack);
	}

	/// <summary>
	/// A mismatch restarts the pattern and retests the input as its first move. Example with Shadow
	/// Crescendo (f, f, s): inputs f, f, f leave it at index 1, since the third f restarts it and
	/// matches the first move. Returns true if any pattern is complete afterwards.
	/// </summary>
	public bool CheckSequences(AttackType attackType)
	{
		bool executed = false;

		foreach(Sequence sequence in sequences)
		{
			if(sequence.CurrentMove == attackType)
			{
				sequence.Advance();
			}
			else
			{
				sequence.Reset();

				if(sequence.CurrentMove == attackType)
				{
					sequence.Advance();
				}
			}

			if(sequence.Complete)
			{
				executed = true;
			}
		}

		return executed;
	}

	/// <summary>
	/// Resetting all patterns inside the outer loop means patterns later in the list are no longer
	/// complete when reached, so at most one combo runs per frame.
	/// </summary>
	void Update()
	{
		foreach(Sequence sequence in sequences)
		{
			if(sequence.Complete)
			{
				sequence.Execute();

				foreach(Sequence resequence in sequences)
				{
					resequence.Reset();
				}
			}
		}
	}
}
