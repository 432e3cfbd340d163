/*
 * Keeps a registry of passive skills keyed by name and keeps it in step with the local player's
 * character controller each frame. A skill whose level rises above zero is added once, and a skill
 * in use whose level drops to zero or below is removed. The IsInUse flag stops a skill from being
 * added twice.
 */
using UnityEngine;
using System.Collections.Generic;

public class PassiveSkillHandler : MonoBehaviour
{
    private static PassiveSkillHandler passiveSkillHandler;
    private Dictionary<PassiveSkillName, PassiveSkill> passiveSkills;

    void Awake()
    {
        passiveSkillHandler = this;
        passiveSkills = new Dictionary<PassiveSkillName, PassiveSkill>();

        // fill it up
        passiveSkills.Add(PassiveSkillName.DoubleAttack, new DoubleAttackSkill());
    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Only state changes touch the controller; while a skill's level and flag agree, nothing
        // is called.
        foreach (PassiveSkill currentPassiveSkill in passiveSkills.Values)
        {
            if (currentPassiveSkill.IsInUse == false)
            {
                if (currentPassiveSkill.Level > 0)
                {
                    // Adding only happens on the frame a level first goes above zero, and it reads
                    // LumiaCore.Player at that moment.
                    LumiaCore.Player.GetComponent<CharacterControllerScript>().AddPassiveSkill(currentPassiveSkill);
                    currentPassiveSkill.IsInUse = true;
                }
            }
            else
            {
                if (currentPassiveSkill.Level <= 0)
                {
                    LumiaCore.Player.GetComponent<CharacterControllerScript>().RemovePassiveSkill(currentPassiveSkill);
                    currentPassiveSkill.IsInUse = false;
                }
            }
        }
    }
}
