/// <summary>
/// The five spendable stats; Stats indexes its point-cost array by (int)StatName.
/// </summary>
public enum StatName {
    Strength,
    Dexterity,
    Agility,
    Vitality,
    Luck,
}
