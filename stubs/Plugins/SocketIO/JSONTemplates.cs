// Stand-in for the JSONTemplates helpers shipped with Socket.IO for Unity's JSONObject: a Vector3 as
// the object {"x":..,"y":..,"z":..} and back.
using UnityEngine;

public static class JSONTemplates
{
	public static JSONObject FromVector3(Vector3 v)
	{
		JSONObject o = new JSONObject(JSONObject.Type.OBJECT);
		o.AddField("x", v.x);
		o.AddField("y", v.y);
		o.AddField("z", v.z);
		return o;
	}

	// A missing component reads as 0.
	public static Vector3 ToVector3(JSONObject obj)
	{
		return new Vector3(Component(obj, "x"), Component(obj, "y"), Component(obj, "z"));
	}

	static float Component(JSONObject obj, string name)
	{
		JSONObject f = obj == null ? null : obj.GetField(name);
		return f != null && f.type == JSONObject.Type.NUMBER ? f.n : 0f;
	}
}
