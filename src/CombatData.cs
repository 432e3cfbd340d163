/// <summary>
/// The outcome of one attack, filled in by CombatHandler.ResolveAttack and sent to every peer.
/// </summary>
public class CombatData
{
	public int AttackerIndex;
	public int DefenderIndex;

	public float OriginalDamage;
	public int RealDamageDone;
	public int RealDamageIgnoreDefense;

	public bool IsCrit;
	public bool IsChainCrit;
	public bool IsMiss;
	public bool IsCounter;
	public bool AlwaysHits;
	public bool IgnoreDefense;
	public bool IsEnemy;

	/// <summary>
	/// Fraction of the damage taken away (Defense / 100).
	/// </summary>
	public float HardDefense;
	/// <summary>
	/// Flat amount subtracted after HardDefense.
	/// </summary>
	public float SoftDefense;
}
