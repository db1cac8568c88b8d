/*
 * Pairs a material with its rect in the atlas and the sub-rect taken from its tiling. Equality
 * uses only the material and that sub-rect.
 */
using UnityEngine;

[System.Serializable]
public class MB_MaterialAndUVRect
{
	public Material material;
	/// <summary>
	/// Where the material's texture was placed in the atlas.
	/// </summary>
	public Rect atlasRect = new Rect();
	public Rect atlasSubrectMaterialOnly = new Rect();

	public MB_MaterialAndUVRect(Material m, Rect destRect, Rect matTilingTransformRect)
	{
		material = m;
		atlasRect = destRect;
		atlasSubrectMaterialOnly = matTilingTransformRect;
	}

	public override int GetHashCode()
	{
		// Uses the same two fields as Equals, so entries that are equal always hash alike.
		return material.GetInstanceID() ^ atlasSubrectMaterialOnly.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		if (obj is MB_MaterialAndUVRect){
			// atlasRect is ignored, so the same material at two atlas positions counts as equal.
			return material == ((MB_MaterialAndUVRect)obj).material && atlasSubrectMaterialOnly.Equals(((MB_MaterialAndUVRect)obj).atlasSubrectMaterialOnly);
		}else{
			return false;
		}
	}
}
