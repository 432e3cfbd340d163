/// <summary>
/// ReadyToUse is zero, so an unset state reads as ready.
/// </summary>
public enum ClassSkillState {
    ReadyToUse,
    OnCooldown,
}
