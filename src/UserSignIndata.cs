/// <summary>
/// Serializable, so Unity serializes its public fields, and renaming a field changes its key.
/// </summary>
[System.Serializable]
public class UserSignInData  {
	public BaseModel response;
	public LoginModel data;
}
