/// <summary>
/// Five movement states, Idle through Attacking, valued zero to four.
/// </summary>
public enum CharacterMoveState {
    Idle,
    Moving,
    MoveAlongPath,
    WaitingBetweenAttacks,
    Attacking,
}
