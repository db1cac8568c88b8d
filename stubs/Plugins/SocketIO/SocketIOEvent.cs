// Stand-in for Socket.IO for Unity's SocketIOEvent: an event's name and its JSON data.
namespace SocketIO
{
	public class SocketIOEvent
	{
		public string name { get; set; }
		public JSONObject data { get; set; }

		public SocketIOEvent(string name, JSONObject data)
		{
			this.name = name;
			this.data = data;
		}

		public override string ToString()
		{
			return string.Format("[SocketIOEvent: name={0}, data={1}]", name, data);
		}
	}
}
