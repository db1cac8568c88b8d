/*
 * Holds atlas textures, the texture property names, and a material-to-rect map that is not
 * serialized.
 */
using UnityEngine;
using System.Collections.Generic;
using DigitalOpus.MB.Core;

[System.Serializable]
public class MB_AtlasesAndRects{	
	public Texture2D[] atlases;
	/// <summary>
	/// Lost whenever the object is serialized, so it holds only runtime data.
	/// </summary>
	[System.NonSerialized]
	public List<MB_MaterialAndUVRect> mat2rect_map;
	public string[] texPropertyNames;
}
