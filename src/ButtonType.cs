/// <summary>
/// The buttons of a confirmation pop-up (PopUpView.ShowConfirmationPanel). No file names a value.
/// </summary>
public enum ButtonType {
}
