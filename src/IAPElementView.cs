/*
 * Fills an in-app purchase element's label on every enable. It prefers the amount IAPManager holds
 * for this element's id, and otherwise shows the value set on the component.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPElementView : MonoBehaviour
{
    public enum IAPElementType
    {
        Gems,
        Coins,
        Character
    }

    public int iapElementId;
    public double value;
    public IAPElementType type;
    public Transform vfxBeginTransform;

    public Text valueText;

    void OnEnable()
    {
        SetItemData();
    }

    public void SetItemData()
    {
        InAppItemsData iapData = IAPManager.instance.GetIAPDataById(iapElementId.ToString());
        if (iapData != null)
        {
            valueText.text = iapData.value.ToString();
            // Overwrites the serialized value, so the fallback branch on a later enable shows the
            // last amount fetched rather than the original one.
            value = iapData.value;
        }
        else
        {
            valueText.text = value.ToString();
        }

    }

}
