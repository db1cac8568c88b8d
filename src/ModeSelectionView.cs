/*
 * Holds animator references and selection flags for a mode selection screen, with no behaviour.
 */
using UnityEngine;

public class ModeSelectionView : MonoBehaviour
{
	public Animator modeSelection;
	public Animator playerSelection;
    public Animator newtworkPlayerSelection;

	bool isPlayerSelectionActivated;
    bool isNetworkPlayerSelectionActivated;
}
