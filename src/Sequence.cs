/*
 * Holds one combo: a pattern of Slow and Fast moves to match and the attacks it fires when
 * matched. ComboSequences drives it with Advance and Reset, and Execute queues every attack as a
 * physical skill for the player's character, then shows the combo's name on the skill bar.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sequence
{
	List<AttackName> attacks;
	List<AttackType> moves;
	string name;
	int currentIndex;
	bool complete;

	public Sequence(string sequenceName, params AttackType[] sequenceToAdd)
	{
		attacks = new List<AttackName>();
		moves = new List<AttackType>();

		name = sequenceName;
		complete = false;

		foreach(AttackType attackType in sequenceToAdd)
		{
			moves.Add(attackType);
		}
	}

	public AttackType CurrentMove
	{
		get
		{
			return moves[currentIndex];
		}
	}

	public List<AttackType> Moves
	{
		get 
		{ 
			return this.moves; 
		}
	}

	public int CurrentIndex
	{
		get 
		{ 
			return this.currentIndex; 
		}
	}

	public bool Complete
	{
		get 
		{ 
			return this.complete; 
		}
		set
		{
			this.complete = value;
		}
	}

	public void AddAttacks(params AttackName[] attacksToAdd)
	{
		foreach(AttackName attack in attacksToAdd)
		{
			attacks.Add(attack);
		}
	}

	/// <summary>
	/// Once complete, further Advance calls do nothing until Reset; completion comes when the index
	/// reaches the number of moves.
	/// </summary>
	public void Advance()
	{
		if(!complete)
		{
			currentIndex ++;

			if(currentIndex == moves.Count)
			{
				complete = true;
			}
		}
	}

	public void Reset()
	{
		currentIndex = 0;
		complete = false;
	}

	/// <summary>
	/// Queues attacks in list order, each through CombatHandler.GenerateAttack, and does not reset
	/// the sequence itself.
	/// </summary>
	public void Execute()
	{
		foreach(AttackName attack in attacks)
		{
			CombatHandler.GenerateAttack(LumiaCore.Player.GetComponent<CharacterControllerScript>().CharacterID, attack, AttackMode.PhysicalSkill);
		}
		
		GameUserInterface.ActivateSkillBar(name);
	}
}
