using UnityEngine;

/// <summary>
/// Stats of one character, player or enemy. Base stats carry a bonus (buffs); the derived values
/// below use base plus bonus. The Update methods send this character's values to the other peers.
/// </summary>
public class StatHolder : MonoBehaviour
{
	private Stat<int> strength = new Stat<int>(0, 0);
	private Stat<int> dexterity = new Stat<int>(0, 0);
	private Stat<int> agility = new Stat<int>(0, 0);
	private Stat<int> vitality = new Stat<int>(0, 0);
	private Stat<int> luck = new Stat<int>(0, 0);
	private Stat<int> intelligence = new Stat<int>(0, 0);

	/// <summary>
	/// Value is the HP set from outside; Modifier is the difficulty multiplier.
	/// </summary>
	private Stat<int> hitPoints = new Stat<int>(0, 0);
	private bool hitPointsSet;
	private int currentHP;
	private bool fullHP = true;

	/// <summary>
	/// The player's roll; SpawnHandler sets every enemy's own.
	/// </summary>
	private Stat<int> minBaseAttack = new Stat<int>(100, 0);
	private Stat<int> maxBaseAttack = new Stat<int>(150, 0);

	/// <summary>
	/// Value is the base speed, BonusValue MovementSpeedBonus, Modifier MovementSpeedModifier.
	/// </summary>
	private Stat<float> movementSpeed = new Stat<float>(0f, 0f);

	private int defenseBonus;
	private int hpRegenBonus;
	private int chainCritBonus;

	private int level = 1;
	private string characterName = string.Empty;
	private PlayerClass playerClass;
	private bool alive = true;
	private float range = 2f;
	private int baseExperience;
	private string textureName = string.Empty;

	private static int Total(Stat<int> stat)
	{
		return Mathf.RoundToInt((stat.Value + stat.BonusValue) * stat.Modifier);
	}

	#region Base Stats
	public int Strength { get { return strength.Value; } set { strength.Value = value; } }
	public int Dexterity { get { return dexterity.Value; } set { dexterity.Value = value; } }
	public int Agility { get { return agility.Value; } set { agility.Value = value; } }
	public int Vitality { get { return vitality.Value; } set { vitality.Value = value; } }
	public int Luck { get { return luck.Value; } set { luck.Value = value; } }
	public int Intelligence { get { return intelligence.Value; } set { intelligence.Value = value; } }

	public int StrengthBonus { get { return strength.BonusValue; } set { strength.BonusValue = value; } }
	public int DexterityBonus { get { return dexterity.BonusValue; } set { dexterity.BonusValue = value; } }
	public int AgilityBonus { get { return agility.BonusValue; } set { agility.BonusValue = value; } }
	public int VitalityBonus { get { return vitality.BonusValue; } set { vitality.BonusValue = value; } }
	public int LuckBonus { get { return luck.BonusValue; } set { luck.BonusValue = value; } }
	public int IntelligenceBonus { get { return intelligence.BonusValue; } set { intelligence.BonusValue = value; } }

	/// <summary>
	/// Percentage points added to Defense.
	/// </summary>
	public int DefenseBonus { get { return defenseBonus; } set { defenseBonus = value; } }
	public int HPRegenBonus { get { return hpRegenBonus; } set { hpRegenBonus = value; } }
	public int ChainCritBonus { get { return chainCritBonus; } set { chainCritBonus = value; } }
	public float MovementSpeedBonus { get { return movementSpeed.BonusValue; } set { movementSpeed.BonusValue = value; } }
	public float MovementSpeedModifier { get { return movementSpeed.Modifier; } set { movementSpeed.Modifier = value; } }
	#endregion

	#region Character
	public int Level { get { return level; } set { level = value; } }
	public string Name { get { return characterName; } set { characterName = value; } }
	public PlayerClass PlayerClass { get { return playerClass; } set { playerClass = value; } }
	public bool Alive { get { return alive; } set { alive = value; } }
	public int BaseExperience { get { return baseExperience; } set { baseExperience = value; } }
	/// <summary>
	/// Resource name of the skin put on the enemy; empty keeps the prefab's own.
	/// </summary>
	public string TextureName { get { return textureName; } set { textureName = value; } }
	#endregion

	#region Hit Points
	/// <summary>
	/// Once set (enemies, other peers' players), the set value; until then 100 per level and 50 per
	/// Vitality point. Times the difficulty multiplier either way.
	/// </summary>
	public int HP
	{
		get
		{
			int baseHP = hitPointsSet ? hitPoints.Value : level * 100 + Total(vitality) * 50;
			return Mathf.RoundToInt(baseHP * hitPoints.Modifier);
		}
		set
		{
			hitPoints.Value = value;
			hitPointsSet = true;
		}
	}

	/// <summary>
	/// Full HP follows HP whenever HP changes; otherwise the stored value, never above HP.
	/// </summary>
	public int CurrentHP
	{
		get { return fullHP ? HP : Mathf.Min(currentHP, HP); }
		set
		{
			currentHP = Mathf.Min(value, HP);
			fullHP = currentHP >= HP;
		}
	}

	/// <summary>
	/// A tenth of Vitality plus the bonus; CharacterControllerScript adds a fifth of it every 0.1 s.
	/// </summary>
	public int HPRegen { get { return Total(vitality) / 10 + hpRegenBonus; } }
	#endregion

	#region Offense
	public int MinBaseAttack { get { return Total(minBaseAttack); } set { minBaseAttack.Value = value; } }
	public int MaxBaseAttack { get { return Total(maxBaseAttack); } set { maxBaseAttack.Value = value; } }

	/// <summary>
	/// Strength plus five times the square of its tens (40 gives 40 + 80), plus a fifth of
	/// Dexterity and of Luck.
	/// </summary>
	public int Attack
	{
		get
		{
			int str = Total(strength);
			return str + 5 * (str / 10) * (str / 10) + Total(dexterity) / 5 + Total(luck) / 5;
		}
	}

	/// <summary>
	/// Dexterity plus a quarter of the level; hit chance is 80 + Accuracy - Dodge.
	/// </summary>
	public int Accuracy { get { return Total(dexterity) + level / 4; } }

	/// <summary>
	/// Percent: 1 plus a third of Luck.
	/// </summary>
	public int Crit { get { return 1 + Total(luck) / 3; } }

	/// <summary>
	/// Percent: the chain bonus plus a tenth of Luck.
	/// </summary>
	public int ChainCrit { get { return chainCritBonus + Total(luck) / 10; } }

	/// <summary>
	/// Delay multiplier 100 / (100 + Dexterity): 1 at none, 0.71 at 40, never 0.
	/// </summary>
	public float AttackSpeed { get { return 100f / (100 + Total(dexterity)); } }

	/// <summary>
	/// Seconds between auto attacks before AttackSpeed.
	/// </summary>
	public float BaseAttackSpeed { get { return 1.5f; } }

	public float Range { get { return range; } set { range = value; } }
	#endregion

	#region Defense
	/// <summary>
	/// Agility plus a quarter of the level.
	/// </summary>
	public int Dodge { get { return Total(agility) + level / 4; } }

	/// <summary>
	/// Percent of physical damage taken away: DefenseBonus plus a fifth of Vitality.
	/// </summary>
	public int Defense { get { return defenseBonus + Total(vitality) / 5; } }

	/// <summary>
	/// Flat physical damage taken away: half of Vitality.
	/// </summary>
	public int VitalityDefense { get { return Total(vitality) / 2; } }

	/// <summary>
	/// Percent of magical damage taken away: a fifth of Intelligence.
	/// </summary>
	public int MagicDefense { get { return Total(intelligence) / 5; } }

	/// <summary>
	/// Flat magical damage taken away: a fifth of Intelligence.
	/// </summary>
	public int IntelligenceDefense { get { return Total(intelligence) / 5; } }
	#endregion

	/// <summary>
	/// The setter sets the base; the getter is (base + MovementSpeedBonus + Agility / 50) times
	/// MovementSpeedModifier.
	/// </summary>
	public float MovementSpeed
	{
		get { return (movementSpeed.Value + movementSpeed.BonusValue + Total(agility) / 50f) * movementSpeed.Modifier; }
		set { movementSpeed.Value = value; }
	}

	/// <summary>
	/// Difficulty multipliers from LumiaCore, on HP and on the base attack roll.
	/// </summary>
	public void SetDifficultyModifiers(float hitPointModifier, float attackModifier)
	{
		hitPoints.Modifier = hitPointModifier;
		minBaseAttack.Modifier = attackModifier;
		maxBaseAttack.Modifier = attackModifier;
	}

	#region Network
	/// <summary>
	/// Buffered, so players who join later get the build too.
	/// </summary>
	public void UpdateBaseStatsToOthers()
	{
		SendBaseStats(RPCMode.OthersBuffered);
	}

	/// <summary>
	/// Buffered, so players who join later get the hit points too.
	/// </summary>
	public void UpdateHitPointsToOthers()
	{
		SendHitPoints(RPCMode.OthersBuffered);
	}

	/// <summary>
	/// Sent by the server for an enemy: everything a peer needs to show, move and fight it.
	/// </summary>
	public void UpdateHP()
	{
		SendBaseStats(RPCMode.Others);
		SendHitPoints(RPCMode.Others);
		networkView.RPC("SetEnemyState", RPCMode.Others, LumiaMath.BoolToInt(alive), GetComponent<CharacterControllerScript>().CurrentLevelID,
		                textureName, transform.localScale, transform.position);
	}

	private void SendBaseStats(RPCMode mode)
	{
		networkView.RPC("SetBaseStats", mode, characterName, level, (int)playerClass,
		                strength.Value, dexterity.Value, agility.Value, vitality.Value, luck.Value, intelligence.Value, defenseBonus,
		                movementSpeed.Value, movementSpeed.BonusValue, range, MinBaseAttack, MaxBaseAttack);
	}

	private void SendHitPoints(RPCMode mode)
	{
		networkView.RPC("SetHitPoints", mode, HP, CurrentHP, hpRegenBonus);
	}

	[RPC]
	public void SetBaseStats(string newName, int newLevel, int newPlayerClass, int str, int dex, int agi, int vit, int luk, int intel, int newDefenseBonus,
	                         float baseMovementSpeed, float newMovementSpeedBonus, float newRange, int newMinBaseAttack, int newMaxBaseAttack)
	{
		characterName = newName;
		level = newLevel;
		playerClass = (PlayerClass)newPlayerClass;
		strength.Value = str;
		dexterity.Value = dex;
		agility.Value = agi;
		vitality.Value = vit;
		luck.Value = luk;
		intelligence.Value = intel;
		defenseBonus = newDefenseBonus;
		movementSpeed.Value = baseMovementSpeed;
		movementSpeed.BonusValue = newMovementSpeedBonus;
		range = newRange;
		minBaseAttack.Value = newMinBaseAttack;
		maxBaseAttack.Value = newMaxBaseAttack;
	}

	[RPC]
	public void SetHitPoints(int hp, int newCurrentHP, int newHPRegenBonus)
	{
		HP = hp;
		CurrentHP = newCurrentHP;
		hpRegenBonus = newHPRegenBonus;
	}

	/// <summary>
	/// The rest of an enemy for a peer: it joins LumiaCore.EnemyList there, and a dead one is
	/// hidden through Kill.
	/// </summary>
	[RPC]
	public void SetEnemyState(int isAlive, int levelID, string newTextureName, Vector3 scale, Vector3 position)
	{
		CharacterControllerScript controller = GetComponent<CharacterControllerScript>();
		controller.CurrentLevelID = levelID;

		textureName = newTextureName;
		if (textureName != string.Empty)
		{
			GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = (Texture2D)Resources.Load(textureName);
		}

		transform.localScale = scale;
		transform.position = position;

		if (!LumiaCore.EnemyList.Contains(gameObject))
		{
			LumiaCore.AddEnemy(gameObject);
		}

		alive = isAlive != 0;
		if (!alive)
		{
			controller.Kill();
		}
	}
	#endregion
}
