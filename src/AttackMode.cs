/// <summary>
/// AutoAttack is pinned to zero; the two skill modes follow.
/// </summary>
public enum AttackMode {
    AutoAttack = 0,
    MagicalSkill,
    PhysicalSkill,
}
