/*
 * Holds one friend record from the Graph API as plain data: FacebookManager.GetFriend builds it
 * field by field from a parsed friend dictionary, and the manager keeps the results in its friend
 * lists. The private fields carry SerializeField so Unity serializes them and shows them in the
 * Inspector. The public properties read and write them with no checks.
 */
using UnityEngine;

[System.Serializable]
public class FacebookFriend
{
	[SerializeField]
	private string _id;
	[SerializeField]
	private string _email;
	[SerializeField]
	private string _name;
	[SerializeField]
	private string _firstName;
	[SerializeField]
	private string _lastName;
	[SerializeField]
	private bool _installed;
	[SerializeField]
	private string _profilePictureLink;
	[SerializeField]
	private string _profilePictureOfflinePath;
	/// <summary>
	/// Kept as text rather than a number; GetFriend turns a missing, empty or single-space score
	/// into "0".
	/// </summary>
	[SerializeField]
	private string _score;

	/// <summary>
	/// Every parameter is optional, so a bare new FacebookFriend() gives empty strings for all text
	/// fields and false for installed.
	/// </summary>
	public FacebookFriend (
		string id = "",
		string email = "",
		string name = "",
		string firstName = "",
		string lastName = "",
		bool installed = false,
		string profilePictureLink = "",
		string profilePictureOfflinePath = "", 
		string score = ""
	)
	{
		_id = id;
		_email = email;
		_name = name;
		_firstName = firstName;
		_lastName = lastName;
		_installed = installed;
		_profilePictureLink = profilePictureLink;
		_profilePictureOfflinePath = profilePictureOfflinePath;
		_score = score;
	}

	public string id {
		get {
			return _id;
		}
		set {
			_id = value;
		}
	}

	public string email {
		get {
			return _email;
		}
		set {
			_email = value;
		}
	}

	public string name {
		get {
			return _name;
		}
		set {
			_name = value;
		}
	}

	public string firstName {
		get {
			return _firstName;
		}
		set {
			_firstName = value;
		}
	}

	public string lastName {
		get {
			return _lastName;
		}
		set {
			_lastName = value;
		}
	}

	public bool installed {
		get {
			return _installed;
		}
		set {
			_installed = value;
		}
	}

	public string profilePictureLink {
		get {
			return _profilePictureLink;
		}
		set {
			_profilePictureLink = value;
		}
	}

	public string profilePictureOfflinePath {
		get {
			return _profilePictureOfflinePath;
		}
		set {
			_profilePictureOfflinePath = value;
		}
	}

	public string score {
		get {
			return _score;
		}
		set {
			_score = value;
		}
	}
}
