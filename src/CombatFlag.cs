/// <summary>
/// Four flags; CombatData mirrors Counter, AlwaysHits and IgnoreDefense as bools.
/// </summary>
public enum CombatFlag {
    Counter,
    AlwaysHits,
    IgnoreDefense,
    NotSoulLinkable,
}
