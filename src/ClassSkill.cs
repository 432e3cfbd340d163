/*
 * Base for skills with a charge-up and a cooldown. ChargeUp is called repeatedly while the skill
 * is ReadyToUse and accumulates time until Progress reaches 1, then runs Execute, which puts the
 * skill on cooldown. Update must be called every frame to count the cooldown back to ReadyToUse.
 */
using UnityEngine;

public class ClassSkill {

    ClassSkillState classSkillState;

    float chargeUpTimer;
    
    protected float chargeUpTime;
    protected float cooldown;
    float cooldownTimer;
	
	protected bool requiresTarget;
	
	public ClassSkill() {
		classSkillState = ClassSkillState.ReadyToUse;
		
		chargeUpTimer = 0;
		cooldownTimer = 0;
    }
	
	/// <summary>
	/// With chargeUpTime zero or less, the skill fires on the first ChargeUp call.
	/// </summary>
	protected float Progress {
		get {
			if(chargeUpTime > 0) {
				return Mathf.Clamp(chargeUpTimer / chargeUpTime, 0, 1);
			} else {
				return 1;
			}
		}
	}
	
	void ResetCooldown() {
		cooldownTimer = 0;
		classSkillState = ClassSkillState.ReadyToUse;
	}
	
	public bool IsOnCooldown {
		get {
			return classSkillState == ClassSkillState.OnCooldown;
		}
	}
	
	public float CooldownProgress {
		get {
			// Cooldown 4 with 1 s elapsed gives 0.75; the value also reads 1 before first use.
			return Mathf.Clamp((cooldown - cooldownTimer) / cooldown, 0, 1);
		}
	}
	
	public bool RequiresTarget {
		get {
			return requiresTarget;
		}
	}
	
	public virtual GameObject AcquireTarget() {
		return null;
	}
	
	public virtual bool ChargeUp(GameObject attacker, GameObject defender) {
		if(classSkillState == ClassSkillState.ReadyToUse) {
			chargeUpTimer += Time.deltaTime;
		
			if(Progress >= 1) {
				// An overriding Execute that returns false leaves the skill ReadyToUse so it can
				// be tried again, yet ChargeUp still reports true.
				if(!Execute(attacker, defender)) {
					classSkillState = ClassSkillState.ReadyToUse;
				}
				
				return true;
			}
		}
		
		return false;
	}
    
    //return false for failure
    public virtual bool Execute(GameObject attacker, GameObject defender)
    {
        classSkillState = ClassSkillState.OnCooldown;
        chargeUpTimer = 0;
		
		return true;
    }
    
    public void Update()
    {
        if (classSkillState == ClassSkillState.OnCooldown)
        {
            cooldownTimer += Time.deltaTime;

            if (cooldownTimer > cooldown)
            {

				ResetCooldown();
            }
        }
    }
	
}
