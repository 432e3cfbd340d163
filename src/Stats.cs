/// <summary>
/// The local player's stat points: spending them on the base stats of LumiaCore.Player's
/// StatHolder, and gaining them with levels.
/// </summary>
public static class Stats
{
	private static int statPoints;
	private static int[] pointsRequiredToRaiseStat = new int[5];

	public static int StatPoints { get { return statPoints; } set { statPoints = value; } }

	/// <summary>
	/// The cost of the next point of each stat, indexed by (int)StatName.
	/// </summary>
	public static int[] PointsRequiredToRaiseStat { get { return pointsRequiredToRaiseStat; } }

	private static StatHolder PlayerStats
	{
		get { return LumiaCore.Player.GetComponent<StatHolder>(); }
	}

	/// <summary>
	/// A point costs 2 plus a tenth of the stat's base value: 2 below 10, 6 at 40.
	/// </summary>
	public static void CalculateStatPointCosts()
	{
		for (int i = 0; i < pointsRequiredToRaiseStat.Length; i++)
		{
			pointsRequiredToRaiseStat[i] = 2 + GetStat((StatName)i) / 10;
		}
	}

	public static string GetStatName(StatName statName)
	{
		switch (statName)
		{
		case StatName.Strength:
			return "Str";
		case StatName.Dexterity:
			return "Dex";
		case StatName.Agility:
			return "Agi";
		case StatName.Vitality:
			return "Vit";
		case StatName.Luck:
			return "Luk";
		}

		return string.Empty;
	}

	/// <summary>
	/// The base value, without bonuses.
	/// </summary>
	public static int GetStat(StatName statName)
	{
		StatHolder stats = PlayerStats;

		switch (statName)
		{
		case StatName.Strength:
			return stats.Strength;
		case StatName.Dexterity:
			return stats.Dexterity;
		case StatName.Agility:
			return stats.Agility;
		case StatName.Vitality:
			return stats.Vitality;
		case StatName.Luck:
			return stats.Luck;
		}

		return 0;
	}

	/// <summary>
	/// Does nothing when the points do not cover the cost.
	/// </summary>
	public static void IncreaseStat(StatName statName)
	{
		int cost = pointsRequiredToRaiseStat[(int)statName];

		if (statPoints < cost)
		{
			return;
		}

		statPoints -= cost;

		StatHolder stats = PlayerStats;

		switch (statName)
		{
		case StatName.Strength:
			stats.Strength++;
			break;
		case StatName.Dexterity:
			stats.Dexterity++;
			break;
		case StatName.Agility:
			stats.Agility++;
			break;
		case StatName.Vitality:
			stats.Vitality++;
			break;
		case StatName.Luck:
			stats.Luck++;
			break;
		}

		CalculateStatPointCosts();

		stats.UpdateBaseStatsToOthers();
		stats.UpdateHitPointsToOthers();
	}

	/// <summary>
	/// One level up; reaching a level gives 1 point plus a tenth of it (4 points at level 34).
	/// </summary>
	public static void IncreaseLevel()
	{
		StatHolder stats = PlayerStats;

		stats.Level++;
		statPoints += 1 + stats.Level / 10;
	}
}
