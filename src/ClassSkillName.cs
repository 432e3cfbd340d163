/// <summary>
/// Four skill names; Impact, valued zero, is the Reaper's skill.
/// </summary>
public enum ClassSkillName {
    Impact,
    Shadowstep,
    SoulLink,
    Smile,
}
