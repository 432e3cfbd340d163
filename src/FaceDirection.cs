/// <summary>
/// Directions in the order Up, Right, Down, Left, valued zero to three.
/// </summary>
public enum FaceDirection {
    Up,
    Right,
    Down,
    Left,
}
