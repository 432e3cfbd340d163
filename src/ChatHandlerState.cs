/// <summary>
/// Two states; TextFieldInactive is zero, the default.
/// </summary>
public enum ChatHandlerState {
    TextFieldInactive,
    TextFieldActive,
}
