/// <summary>
/// Marks a quest as Primary or Optional.
/// </summary>
public enum QuestImportance {
    Primary,
    Optional,
}
