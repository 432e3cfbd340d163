/*
 * Builds attacks from a fixed catalogue, queues them on characters, and turns hits into damage
 * shared across the network. GetAttack maps an AttackName to a configured Attack. GenerateAttack
 * passes it to SendAttack, which scales its delay by the character's stats and adds it to that
 * character's attack or skill list. Attack effects call ResolveAttack, which rolls crits and
 * misses and applies defense and soul links. It then routes the result to the server, which
 * broadcasts ApplyCombatData so each peer shows combat text and lowers HP. The static methods
 * reach the scene instance through a field set in Start, so they fail before it runs.
 */
using UnityEngine;

public class CombatHandler : MonoBehaviour {

	public GameObject AttackCollection;

	/// <summary>
	/// Set in Start and used by GenerateAttack, ResolveAttack and ResolveHeal; with several
	/// instances the last one to run Start is the one used.
	/// </summary>
	private static CombatHandler combatHandler;

	void Start()
	{
		combatHandler = this;
	}

	/// <summary>
	/// Returns a new Attack on each call, so callers may change its delays freely. Each case adds
	/// one effect and sets delay, chain, sound and particle; a name with no case gets an Attack
	/// with no effect added here.
	/// </summary>
	public static Attack GetAttack(AttackName attackName)
	{
		Attack tempAttack = new Attack();

		switch(attackName)
		{
		case AttackName.AutoAttack:
	 		tempAttack.AddEffects(new BasicAttackEffect());
			tempAttack.BaseDelay = 2;
			tempAttack.Chain = 0;
			break;
		case AttackName.GlacialAttack:
			ConeAttackEffect glacialAttackEffect = new ConeAttackEffect();
			// Radius 6 and a full cone width of 1 radian, so targets within 0.5 radian either side
			// of the facing are hit.
			glacialAttackEffect.Radius = 6f;
			glacialAttackEffect.Angle = 1f;
			glacialAttackEffect.DamageModifier = 1.2f;
			
			tempAttack.AddEffects(glacialAttackEffect);
			tempAttack.AttackType = AttackType.Slow;
			tempAttack.BaseDelay = 1f;
			tempAttack.SoundEffect = "iceattack";
			tempAttack.OnHitEffect = ParticleEffectName.GlacialEffect;
			tempAttack.TargetedParticleEffect = true;
			
			tempAttack.Chain = 3;
			break;
		case AttackName.SoulAttack:
			BasicAttackEffect soulAttackEffect = new BasicAttackEffect();
			
			tempAttack.AttackType = AttackType.Slow;
			soulAttackEffect.DamageModifier = 1.8f;
			
			tempAttack.AddEffects(soulAttackEffect);
			tempAttack.BaseDelay = 0.35f;
			tempAttack.SoundEffect = "soulattack";
			tempAttack.OnHitEffect = ParticleEffectName.SoulEffect;
			
			tempAttack.Chain = 5;
			break;
		case AttackName.FlameArrowAttack:
			BasicAttackEffect flameArrowAttackEffect = new BasicAttackEffect();
			tempAttack.AttackType = AttackType.Slow;
			tempAttack.AddEffects(flameArrowAttackEffect);
			tempAttack.BaseDelay = 0.25f;
			tempAttack.SoundEffect = "firearrow";
			tempAttack.OnHitEffect = ParticleEffectName.FlameArrowEffect;
			tempAttack.TargetedParticleEffect = true;
			
			tempAttack.Chain = 2;
			break;
		case AttackName.SparkAttack:
			SparkAttackEffect sparkAttackEffect = new SparkAttackEffect();
			sparkAttackEffect.DamageModifier = 1.5f;
			sparkAttackEffect.Range = 4f;
			
			tempAttack.AddEffects(sparkAttackEffect);
			tempAttack.AttackType = AttackType.Fast;
			tempAttack.BaseDelay = 0.5f;
			tempAttack.SoundEffect = "sparkattack";
			tempAttack.OnHitEffect = ParticleEffectName.Flash;
			
			tempAttack.Chain = 2;
			break;
		case AttackName.LightAttack:
			BasicAttackEffect lightAttackEffect = new BasicAttackEffect();
			
			tempAttack.AttackType = AttackType.Fast;
			lightAttackEffect.DamageModifier = 1.4f;
			
			tempAttack.AddEffects(lightAttackEffect);
			tempAttack.BaseDelay = 0.35f;
			tempAttack.SoundEffect = "lightattack";
			tempAttack.OnHitEffect = ParticleEffectName.LightFlash;
			
			tempAttack.Chain = 4;
			break;
		case AttackName.ShadowCone:
			ConeAttackEffect shadowConeAttackEffect = new ConeAttackEffect();
			shadowConeAttackEffect.DamageModifier = 1.2f;
			shadowConeAttackEffect.Radius = 6f;
			shadowConeAttackEffect.Angle = 1f;
			
			tempAttack.AddEffects(shadowConeAttackEffect);
			tempAttack.BaseDelay = 0.25f;
			tempAttack.SoundEffect = "darkattack";
			tempAttack.OnHitEffect = ParticleEffectName.ShadowEffect;
			tempAttack.TargetedParticleEffect = true;
			
			tempAttack.Chain = 3;
			break;
		case AttackName.PhantasmagoriaAttack:
			AoEAttackEffect phantasmagoriaAttackEffect = new AoEAttackEffect();
			phantasmagoriaAttackEffect.DamageModifier = 1.75f;
			phantasmagoriaAttackEffect.Radius = 6f;
			
			tempAttack.AddEffects(phantasmagoriaAttackEffect);
			tempAttack.BaseDelay = 0.45f;
			tempAttack.SoundEffect = "phantasmasound";
			tempAttack.OnHitEffect = ParticleEffectName.PhantasmagoriaEffect;
			
			tempAttack.Chain = 5;
			break;
		case AttackName.VirtualAttack:
			BasicAttackEffect virtualAttackEffect = new BasicAttackEffect();
			
			tempAttack.AttackType = AttackType.Slow;
			virtualAttackEffect.DamageModifier = 2.5f;
			
 			tempAttack.AddEffects(virtualAttackEffect);
			tempAttack.BaseDelay = 0.8f;
			
			tempAttack.OnHitEffect = ParticleEffectName.VirtualEffect;
			
			tempAttack.Chain = 1;
			break;
		}
		
		return tempAttack;
	}

	private void SendAttack(int gameObjectIndex, int attackNameID, int attackModeID)
	{
		AttackMode attackMode = (AttackMode) attackModeID;
		AttackName attackName = (AttackName) attackNameID;

		switch(attackMode)
		{
		case AttackMode.AutoAttack:
			Attack attack = GetAttack(attackName);
			// Auto attacks take their delay purely from stats, replacing the BaseDelay of 2 set by
			// GetAttack: BaseAttackSpeed 1.5 and AttackSpeed 0.8 give 1.2.
			attack.BaseDelay = LumiaCore.GetCharacter(gameObjectIndex).GetComponent<StatHolder>().BaseAttackSpeed * LumiaCore.GetCharacter(gameObjectIndex).GetComponent<StatHolder>().AttackSpeed;
			
			LumiaCore.GetCharacter(gameObjectIndex).GetComponent<CharacterControllerScript>().AddToAttackList(attack);
			break;
		case AttackMode.MagicalSkill:
			break;
		case AttackMode.PhysicalSkill:
			Attack skill = GetAttack(attackName);
			// Skills keep their catalogue BaseDelay and only scale Delay: SoulAttack's 0.35 with
			// AttackSpeed 0.8 gives 0.28.
			skill.Delay = skill.BaseDelay * LumiaCore.GetCharacter(gameObjectIndex).GetComponent<StatHolder>().AttackSpeed;

			LumiaCore.GetCharacter(gameObjectIndex).GetComponent<CharacterControllerScript>().AddToSkillList(skill);
			break;
		}
	}

	public static void GenerateAttack(int gameObjectIndex, AttackName attackName, AttackMode attackMode)
	{
		// The enums are cast to int here and back in SendAttack, so only defined members of
		// AttackName and AttackMode should be passed.
		combatHandler.SendAttack(gameObjectIndex, (int)attackName, (int)attackMode);
	}

	/// <summary>
	/// damageToDeal is raw damage before defense; the flags tweak only this resolution. Both
	/// objects need a StatHolder and a CharacterControllerScript.
	/// </summary>
	public static void ResolveAttack(float damageToDeal, DamageType damageType, GameObject attacker, GameObject defender, params CombatFlag[] specialCombatFlags)
	{
		StatHolder attackerStats = attacker.GetComponent<StatHolder>();
		StatHolder defenderStats = defender.GetComponent<StatHolder>();

		CombatData combatData = new CombatData();

		combatData.AttackerIndex = attacker.GetComponent<CharacterControllerScript>().CharacterID;
		combatData.DefenderIndex = defender.GetComponent<CharacterControllerScript>().CharacterID;

		//Parse Flags
		bool combatFlagsIndicateSoulLink = true;

		foreach(CombatFlag flag in specialCombatFlags)
		{
			switch(flag)
			{
			case CombatFlag.Counter:
				combatData.IsCounter = true;
				break;
			case CombatFlag.AlwaysHits:
				combatData.AlwaysHits = true;
				break;
			case CombatFlag.IgnoreDefense:
				combatData.IgnoreDefense = true;
				break;
			case CombatFlag.NotSoulLinkable:
				combatFlagsIndicateSoulLink = false;
				break;
			}
		}

		// Part of the damage is redirected to the soul linker by a recursive call. NotSoulLinkable
		// is appended to the copied flags so the linker's own link is not followed, which stops
		// chains and loops. Example: 100 damage with PercentageToTransfer 0.3 resolves 30 against
		// the linker, then 70 here.
		if(combatFlagsIndicateSoulLink && defender.GetComponent<CharacterControllerScript>().SoulLinkData != null)
		{
			CombatFlag[] newCombatFlags = new CombatFlag[specialCombatFlags.Length + 1];
			specialCombatFlags.CopyTo(newCombatFlags, 0);
			newCombatFlags[newCombatFlags.Length - 1] = CombatFlag.NotSoulLinkable;

			float transferAmount = defender.GetComponent<CharacterControllerScript>().SoulLinkData.PercentageToTransfer * damageToDeal;

			ResolveAttack(transferAmount, damageType, attacker, LumiaCore.GetCharacter(defender.GetComponent<CharacterControllerScript>().SoulLinkData.SoulLinkerIndex), newCombatFlags);
			damageToDeal *= 1- defender.GetComponent<CharacterControllerScript>().SoulLinkData.PercentageToTransfer;
		}

		// Stored after the soul-link split, so OriginalDamage is this defender's share only.
		combatData.OriginalDamage = damageToDeal;

		//Resolve Saved Flags
		combatData.IsCrit = Random.Range(0, 100) < attackerStats.Crit;
		combatData.IsChainCrit = Random.Range(0, 100) < attackerStats.ChainCrit;
		// Hit chance is 80 plus Accuracy minus Dodge, clamped to 0..100, and a roll at or above it
		// misses. Accuracy 10 and Dodge 30 give 60, so rolls 60 to 99 miss, 40 percent.
		combatData.IsMiss = Random.Range(0, 100) >= (int) Mathf.Clamp(80 + attackerStats.Accuracy - defenderStats.Dodge, 0, 100);
		
		// Crits, chain crits and AlwaysHits override the miss roll, so those attacks always land.
		if(combatData.IsCrit || combatData.IsChainCrit || combatData.AlwaysHits)
		{
			combatData.IsMiss = false;
		}
		
		// HardDefense is a fraction taken off the damage (Defense 20 becomes 0.2) and SoftDefense
		// a flat amount subtracted after it; other damage types set neither here.
		switch(damageType)
		{
		case DamageType.Physical:
			combatData.HardDefense = defenderStats.Defense/ 100f;
			combatData.SoftDefense = defenderStats.VitalityDefense;
			break;
		case DamageType.Magical:
			combatData.HardDefense = defenderStats.MagicDefense / 100f;
			combatData.SoftDefense = defenderStats.IntelligenceDefense;
			break;
		}
		
		float totalDamageModifier = 1;

		//CombatFlag adjustments
		if(combatData.IsCrit)
		{
			combatData.IgnoreDefense = true;
			totalDamageModifier += .75f;
		}
		
		if(combatData.IsChainCrit)
		{
			combatData.IgnoreDefense = true;
			totalDamageModifier += .5f;
		}
		
		if(combatData.IgnoreDefense)
		{
			combatData.HardDefense = 0;
			combatData.SoftDefense = 0;
		}
		
		// Example: 100 damage, Defense 20, VitalityDefense 5, no crit gives (100 × 0.8 − 5) × 1 =
		// 75; a crit zeroes defense and gives 100 × 1.75 = 175.
		combatData.RealDamageDone = Mathf.RoundToInt((damageToDeal * (1 - combatData.HardDefense) - combatData.SoftDefense) * totalDamageModifier);
		combatData.RealDamageIgnoreDefense = Mathf.RoundToInt(damageToDeal * totalDamageModifier);

		// A large SoftDefense can push the result below zero; flooring it keeps a hit from adding
		// HP.
		if(combatData.RealDamageDone < 0)
		{
			combatData.RealDamageDone = 0;
		}

		combatData.IsEnemy = defender == LumiaCore.Player;

		// Damage is only computed on this peer; HP changes later in ApplyCombatData, after the
		// server relays the result.
		combatHandler.SendCombatDataToServer(combatData);
	}

	/// <summary>
	/// On the server the RPC handler is called directly, while clients send the same arguments by
	/// RPC to the server. Booleans travel as ints via LumiaMath.BoolToInt and OriginalDamage is
	/// rounded to a whole number.
	/// </summary>
	private void SendCombatDataToServer(CombatData combatData)
	{
		if(LumiaCore.PeerType == NetworkPeerType.Server)
		{
			SendCombatData(combatData.AttackerIndex, combatData.DefenderIndex, Mathf.RoundToInt(combatData.OriginalDamage), combatData.RealDamageDone, LumiaMath.BoolToInt(combatData.IsCrit), 
			               LumiaMath.BoolToInt(combatData.IsChainCrit), LumiaMath.BoolToInt(combatData.IsMiss), LumiaMath.BoolToInt(combatData.IsCounter), LumiaMath.BoolToInt(combatData.AlwaysHits), LumiaMath.BoolToInt(combatData.IgnoreDefense));
		}
		else
		{
			networkView.RPC("SendCombatData", RPCMode.Server, combatData.AttackerIndex, combatData.DefenderIndex, Mathf.RoundToInt(combatData.OriginalDamage), combatData.RealDamageDone, LumiaMath.BoolToInt(combatData.IsCrit), 
			                LumiaMath.BoolToInt(combatData.IsChainCrit), LumiaMath.BoolToInt(combatData.IsMiss), LumiaMath.BoolToInt(combatData.IsCounter), LumiaMath.BoolToInt(combatData.AlwaysHits), LumiaMath.BoolToInt(combatData.IgnoreDefense));
		}
	}

	/// <summary>
	/// Runs on the server: decodes the ints and re-encodes the same values to broadcast
	/// ApplyCombatData to every peer, server included, so all peers apply one rolled result.
	/// </summary>
	[RPC]
	public void SendCombatData(int attackerIndex, int defenderIndex, int originalDamage, int realDamage, int isCrit, int isChainCrit, int isMiss, int isCounter, int alwaysHits, int ignoreDefense)
	{
		CombatData combatData = ParseCombatData(attackerIndex, defenderIndex, originalDamage, realDamage, isCrit, 
		                                         isChainCrit, isMiss, isCounter, alwaysHits, ignoreDefense);
		                                      
											
		                                         
		networkView.RPC("ApplyCombatData", RPCMode.All, combatData.AttackerIndex, combatData.DefenderIndex, Mathf.RoundToInt(combatData.OriginalDamage), combatData.RealDamageDone, LumiaMath.BoolToInt(combatData.IsCrit), LumiaMath.BoolToInt(combatData.IsChainCrit), 
		                LumiaMath.BoolToInt(combatData.IsMiss), LumiaMath.BoolToInt(combatData.IsCounter), LumiaMath.BoolToInt(combatData.AlwaysHits), LumiaMath.BoolToInt(combatData.IgnoreDefense));
	}

	/// <summary>
	/// Any nonzero int becomes true, reversing the BoolToInt encoding used by the senders.
	/// </summary>
	private CombatData ParseCombatData(int attackerIndex, int defenderIndex, int originalDamage, int realDamage, 
	                                   int isCrit, int isChainCrit, int isMiss, int isCounter, int alwaysHits, int ignoreDefense)
	{
		return new CombatData()
		{
			AttackerIndex = attackerIndex,
			DefenderIndex = defenderIndex,
			OriginalDamage = originalDamage,
			RealDamageDone = realDamage, 			
			IsCrit = (isCrit == 0) == false, 
			IsChainCrit = (isChainCrit == 0) == false, 
			IsMiss = (isMiss == 0) == false, 
			IsCounter = (isCounter == 0) == false,
			AlwaysHits = (alwaysHits == 0) == false,
			IgnoreDefense = (ignoreDefense == 0) == false
		};
	}

	/// <summary>
	/// Runs on every peer, and each lowers the defender's CurrentHP itself, so HP agrees between
	/// peers only while they all receive the same RPCs.
	/// </summary>
	[RPC] 
	public void ApplyCombatData(int attackerIndex, int defenderIndex, int originalDamage, int realDamage, int isCrit, int isChainCrit, int isMiss, int isCounter, int alwaysHits, int ignoreDefense)
	{ 
		CombatData combatData = ParseCombatData(attackerIndex, defenderIndex, originalDamage, realDamage, isCrit, isChainCrit, isMiss, isCounter, alwaysHits, ignoreDefense);
		
		GameObject attacker = LumiaCore.GetCharacter(attackerIndex);
		GameObject defender = LumiaCore.GetCharacter(defenderIndex);

		// Clones the scene object named CombatText as a template; only the clone is flagged to
		// destroy itself, so the template stays. Scale starts at 0.33 of the template, times 0.75
		// for a player defender and times 1.5 on crits.
		GameObject thisCombatText = (GameObject) Instantiate(GameObject.Find("CombatText"));
		thisCombatText.GetComponent<CombatTextScript>().ShouldBeDestroyed = true;
		TextMesh textMesh = thisCombatText.GetComponent<TextMesh>();
		textMesh.fontSize = 30;
		thisCombatText.transform.localScale *= .33f;

		StatHolder attackerStats = attacker.GetComponent<StatHolder>();
		StatHolder defenderStats = defender.GetComponent<StatHolder>();
		
		//Hit or Miss
		if(!combatData.IsMiss)
		{
			textMesh.text = combatData.RealDamageDone.ToString();
			
			// Misses change no HP and play no hit animation, only the "Miss!" text.
			defender.GetComponent<StatHolder>().CurrentHP -= combatData.RealDamageDone;
			defender.animation.Play("GettingHit");
		}
		else
		{
			textMesh.text = "Miss!";
		}

		//Change color depending on owner of the character
		if(defender.GetComponent<CharacterControllerScript>().IsPlayer)
		{
			// Red text for defenders whose IsPlayer is set.
			textMesh.renderer.material.color = Color.red;
			thisCombatText.transform.localScale *= .75f;
		}

		//Set Position
		thisCombatText.transform.position = defender.transform.position + new Vector3(0, 3, 0);
		
		//Adjust for Crits
		if(combatData.IsCrit || combatData.IsChainCrit)
		{
			SoundHandler.Play("critsound", .1f);

			thisCombatText.transform.localScale *= 1.5f;
			textMesh.fontStyle = FontStyle.Bold;
			// Pale yellow, halfway between white and yellow; it is set after the red, so a crit on
			// the player shows yellow.
			thisCombatText.renderer.material.color = Color.Lerp(Color.white, Color.yellow, .5f);
		}
		
		//Visual Effect
		if(combatData.IsCrit || combatData.IsChainCrit)
		{
			// EffectHandler broadcasts this to all peers itself.
			EffectHandler.GenerateParticleEffect(ParticleEffectName.CritEffect, defender.transform.position);
		}
	}

	public static void ResolveHeal(float healingAmount, GameObject healer, GameObject receiver)
	{
		// Unlike damage, heals skip the server and broadcast ApplyHeal straight to all peers; the
		// amount is rounded to whole HP.
		combatHandler.networkView.RPC("ApplyHeal", RPCMode.All, healer.GetComponent<CharacterControllerScript>().CharacterID, receiver.GetComponent<CharacterControllerScript>().CharacterID, Mathf.RoundToInt(healingAmount));
	}

	[RPC]
	public void ApplyHeal(int healerIndex, int receiverIndex, int healAmount)
	{
		GameObject healer = LumiaCore.GetCharacter(healerIndex);
		GameObject receiver = LumiaCore.GetCharacter(receiverIndex);
		GameObject thisCombatText = (GameObject) Instantiate(GameObject.Find("CombatText"));
		thisCombatText.GetComponent<CombatTextScript>().ShouldBeDestroyed = true;
		TextMesh textMesh = thisCombatText.GetComponent<TextMesh>();
		textMesh.fontSize = 30;
		thisCombatText.transform.localScale *= .33f;
		textMesh.renderer.material.color = Color.green;
		 
		StatHolder receiverStats = receiver.GetComponent<StatHolder>();

		textMesh.text = healAmount.ToString();		
		// Each peer adds the heal itself, as ApplyCombatData does with damage.
		receiverStats.CurrentHP += healAmount;

		thisCombatText.transform.position = receiver.transform.position + new Vector3(0, 3, 0);
		EffectHandler.GenerateParticleEffect(ParticleEffectName.HealEffect, receiver.transform.position);
	}


	// Update is called once per frame
	void Update () {
	
	}
}
