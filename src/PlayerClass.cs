/// <summary>
/// Character classes; StatHolder sends one across the network as its int value.
/// </summary>
public enum PlayerClass {
    Reaper,
    Assassin,
    Guardian,
    Purifier,
}
