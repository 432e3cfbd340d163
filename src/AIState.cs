/// <summary>
/// Five AI states, Idle through Avoiding, valued zero to four.
/// </summary>
public enum AIState {
    Idle,
    Chasing,
    Attacking,
    Fleeing,
    Avoiding,
}
