/// <summary>
/// None is zero, the default, then Slow and Fast.
/// </summary>
public enum AttackType {
    None,
    Slow,
    Fast,
}
