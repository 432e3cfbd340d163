/// <summary>
/// Three levels, Neutral, Annoyed and Hostile, valued zero to two.
/// </summary>
public enum AggroLevel {
    Neutral,
    Annoyed,
    Hostile,
}
