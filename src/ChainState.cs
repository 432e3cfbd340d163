/// <summary>
/// Inactive is zero, so an unset field reads as inactive.
/// </summary>
public enum ChainState {
    Inactive,
    Active,
}
