/*
 * Examples of round-tripping a model through Newtonsoft Json.NET. JNSimpleObjectSample serializes
 * it to a JSON string, reads it back and logs the list count, which is 4. JNBsonSample writes the
 * same model as BSON into a memory stream and logs the bytes as Base64. It then reads them back
 * and logs StringValue. The model has only auto-properties, and the subclass adds one string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using UnityEngine;

namespace RenleRa.Json.Examples
{
	public class JNSimpleObjectSample
	{
		public void Sample()
		{
			JNSimpleObjectModel model = new JNSimpleObjectModel();
			model.IntValue = 5;
			model.FloatValue = 4.98f;
			model.StringValue = "Simple Object";
			model.IntList = new List<int>() { 4, 7, 25, 34 };
			model.ObjectType = JNObjectType.BaseClass;

			string jsonString = JsonConvert.SerializeObject(model);
			JNSimpleObjectModel serializedModel = JsonConvert.DeserializeObject<JNSimpleObjectModel>(jsonString);
			Debug.Log(serializedModel.IntList.Count);
		}
	}

	public class JNBsonSample
	{
		public void Sample()
		{
			//Serialize a simple object to bson
			JNSimpleObjectModel model = new JNSimpleObjectModel();
			model.IntValue = 5;
			model.FloatValue = 4.98f;
			model.StringValue = "Simple Object";
			model.IntList = new List<int>() { 4, 7, 25, 34 };
			model.ObjectType = JNObjectType.BaseClass;

			byte[] bsonObjectData = new byte[0];

			using (MemoryStream ms = new MemoryStream())
			{
				using (BsonWriter writer = new BsonWriter(ms))
				{
					JsonSerializer serializer = new JsonSerializer();
					serializer.Serialize(writer, model);
				}
				// ToArray is read after the writer's block has disposed it, so the BSON is
				// complete; MemoryStream.ToArray still returns the bytes even after the stream is
				// closed.
				bsonObjectData = ms.ToArray();

				string base64String = Convert.ToBase64String(bsonObjectData);
				Debug.Log(base64String);
			}

			JNSimpleObjectModel serializedModel;
			using (MemoryStream inStream = new MemoryStream(bsonObjectData))
			{
				using (BsonReader reader = new BsonReader(inStream))
				{
					JsonSerializer serializer = new JsonSerializer();
					serializedModel = serializer.Deserialize<JNSimpleObjectModel>(reader);
				}
			}

			// The null check stops the log from throwing if deserialization produced no object.
			if (serializedModel != null)
				Debug.Log(serializedModel.StringValue);

		}
	}

	public class JNSimpleObjectModel
	{
		public int IntValue { get; set; }
		public float FloatValue { get; set; }
		public string StringValue { get; set; }
		public List<int> IntList { get; set; }
		public JNObjectType ObjectType { get; set; }
	}

	public class JNSubClassModel : JNSimpleObjectModel
	{
		public string SubClassStringValue { get; set; }
	}
}
