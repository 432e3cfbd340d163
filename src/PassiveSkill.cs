/*
 * Base class for passive skills that holds a level and an in-use flag; subclasses override the two
 * empty hooks to change incoming combat data or outgoing attacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class PassiveSkill
{
    protected int level;
    protected bool isInUse;

    public int Level
    {
        get { return level; }
        set { level = value; }
    }

    public bool IsInUse
    {
        get { return isInUse; }
        set { isInUse = value; }
    }

    public virtual void ApplyDefensiveEffect(CombatData combatData, GameObject attacker)
    {

    }

    public virtual void ApplyOffensiveEffect(List<Attack> attacks)
    {

    }
}
