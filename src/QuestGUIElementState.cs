/// <summary>
/// States of a quest's GUI element, listed from Initial to Disappearing.
/// </summary>
public enum QuestGUIElementState {
    Initial,
    Tracking,
    QuestCompleted,
    Disappearing,
}
