using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The asset IAPManager loads from Resources ("DefaultIAPProductDetails"): the shop values used
/// until the remote config has sent its own.
/// </summary>
public class DefaultIAPDataScriptableObject : ScriptableObject
{
    public List<InAppItemsData> iapDefaultData = new List<InAppItemsData>();
}
