/// <summary>
/// Serializable data shapes for challenge responses: a status flag and message wrapping either a
/// challenger with a room name or an integer.
/// </summary>
[System.Serializable]
public class ChallengerModel  {
	public bool status;
	public string message;
	public ChallengerUserModel data;
}
[System.Serializable]
public class ChallengerUserModel  {
	public ChallengerDetailModel user;
	public  string roomName;
}
[System.Serializable]
public class ChallengeResponseModel  {
	public bool status;
	public string message;
	public int data;
}

[System.Serializable]
public class ChallengerDetailModel  {
	public int id;
	public string username;
}
