/*
 * Passes the characterID of the first UICharacterConfig among its children to the character
 * selection screen's SetTransform.
 */
using UnityEngine;

public class PassCharacterInfo : MonoBehaviour
{

    public void SetCharacter()
    {
        UICharacterConfig conf = transform.GetComponentInChildren<UICharacterConfig>();
        CharacterSelectionScreen conf2 = MainUIManager.instance.characterSelectionScreen.GetComponent<CharacterSelectionScreen>();
        conf2.SetTransform(conf.characterID);
    }
}
