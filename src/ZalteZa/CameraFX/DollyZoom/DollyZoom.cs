/*
 * Frustum helpers for a dolly zoom. One gives the view height a camera sees at a distance; the
 * other gives the field of view that keeps that height at a new distance.
 */
using UnityEngine;

namespace ZalteZa.CameraFX.DollyZoom
{
		public class DollyZoom
		{
				public static float FrustumHeightAtDistance (Camera camera, float distance)
				{
						return 2.0f * distance * Mathf.Tan (camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
				}
				
				public static float GetFOV (float initialHeightAtDist, float currentDistance)
				{
						return 2.0f * Mathf.Atan (initialHeightAtDist * 0.5f / currentDistance) * Mathf.Rad2Deg;
				}
		}
}
