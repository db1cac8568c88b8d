using UnityEngine;

namespace RootMotion {
	// Static utility functions with Quaternions
	public static class QuaTools {
		
		// Rotates fromDirection to toDirection around axis. Axis must be normalized.
		public static Quaternion FromToAroundAxis(Vector3 fromDirection, Vector3 toDirection, Vector3 axis) {
			// The angle of the shortest rotation is kept, and only its sign is set by the axis.
			// For example, (1,0,0) to (0,0,1) gives 90 degrees about (0,-1,0); with axis up the
			// dot is -1, so the result is -90 degrees about up.
			Quaternion fromTo = Quaternion.FromToRotation(fromDirection, toDirection);
			
			float angle = 0f;
			Vector3 axis2 = Vector3.zero;
			fromTo.ToAngleAxis(out angle, out axis2);
			
			float fAngle = Vector3.Dot(axis2, axis);
			if (fAngle < 0f) {
				angle = -angle;
			}
			
			// The angle comes from the full from-to rotation, not from the directions projected
			// onto the plane of axis.
			return Quaternion.AngleAxis(angle, axis);
		}
		
		//Returns the rotation by which we have to rotate rotation in order to convert between the two local spaces. Useful for converting between left- and right-handed axis system rotations.
		public static Quaternion GetAxisConvert(Quaternion localSpace, Quaternion rotation) {
			// This equals Inverse(rotation) * localSpace, so ConvertAxis(rotation,
			// GetAxisConvert(localSpace, rotation)) gives back localSpace.
			return Quaternion.Inverse(Quaternion.Inverse(localSpace) * rotation);
		}
		
		//Returns rotation converted by axisConvert. Useful for converting between left- and right-handed axis system rotations.
		public static Quaternion ConvertAxis(Quaternion rotation, Quaternion axisConvert) {
			// Multiplying on the right applies axisConvert in the local space of rotation.
			// Swapping the operands changes the result.
			return rotation * axisConvert;
		}
	}
}
