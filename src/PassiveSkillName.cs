/// <summary>
/// Names the passive skills; DoubleAttack is the only one.
/// </summary>
public enum PassiveSkillName {
    DoubleAttack,
}
