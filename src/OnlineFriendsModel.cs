/*
 * Serializable list of online friends: a shared response header plus each friend's identifiers,
 * status, username and profile link.
 */
using System.Collections.Generic;
[System.Serializable]
public class OnlineFriendsModel  {
	public BaseModel response;
	public List<OnlineFriendsDetailModel> data;
}
[System.Serializable]
public class OnlineFriendsDetailModel  {
	public string facebook_id;
	public int id;
	public string status;
	public string username;
	public string profile_link;
}
