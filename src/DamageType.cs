/// <summary>
/// Physical is zero; Impact passes Physical to ResolveAttack.
/// </summary>
public enum DamageType {
    Physical,
    Magical,
}
