/// <summary>
/// Three kinds of fleeing, valued zero to two.
/// </summary>
public enum FleeingType {
    RunAway,
    RunToNearest,
    Retreated,
}
