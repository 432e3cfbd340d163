/// <summary>
/// Exits take Start or End; None, valued two, is not the default.
/// </summary>
public enum ChangeLevelDestination {
    Start,
    End,
    None,
}
