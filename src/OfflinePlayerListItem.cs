using UnityEngine;
using UnityEngine.UI;

public class OfflinePlayerListItem : BaseView
{

	public Text playerNo_Text;
	public Text playerName_Text;

	/// <summary>
	/// playerID is only display text for the number label.
	/// </summary>
	public void InitPlayerItem(string playerID, string playerName)
	{
		this.playerNo_Text.text = playerID;

		playerName_Text.text = playerName;
	}
}
