// The network managers of the boot and gameplay scenes: the match coordinator, the Node/Socket.IO,
// Photon, chat and LAN managers, the Wi-Fi hotspot flow, and the board coins of a match.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using SocketIO;
using UnityEngine;
using UnityEngine.Simulation;
using LanManager = TAG.LocalNetwork.Peer2Peer.NetworkManager;

namespace Host
{
    public static class NetworkObjects
    {
        // The PhotonView's id in the scene: the same on every game, so RPCs meet.
        public const int MultiPlayerViewID = 1;

        // The managers that live for the whole game (kept across scene loads).
        public static void BuildBoot()
        {
            GameObject node = Keep(SceneKit.Make("NodeNetworkManager", null));
            SocketIOComponent socket = node.AddComponent<SocketIOComponent>();
            // A second host on this machine uses the first one's game server, on its default port.
            if (Servers.GameServer.IsRunning) socket.url = Servers.GameServer.SocketUrl;
            NodeNetworkConnection connection = node.AddComponent<NodeNetworkConnection>();
            connection.socket = socket;
            NodeNetworkManager manager = node.AddComponent<NodeNetworkManager>();
            manager.socket = socket;
            manager.nodeNetworkConnection = connection;

            // The match coordinator with the views its connections send through: the legacy
            // NetworkView (LAN) and the PhotonView with the RPCs it receives.
            GameObject multi = Keep(SceneKit.Make("MultiPlayerManager", null));
            NetworkView nView = multi.AddComponent<NetworkView>();
            PhotonView photonView = multi.AddComponent<PhotonView>();
            photonView.viewID = MultiPlayerViewID;
            multi.AddComponent<PhotonNetworkRPC>();
            MultiPlayerManager multiPlayer = multi.AddComponent<MultiPlayerManager>();
            multiPlayer.nView = nView;
            multiPlayer.photonView = photonView;
            multiPlayer.turnTime = 20;
            multiPlayer.dissconnectedPlayersTurdID = new System.Collections.Generic.List<int>();

            Keep(SceneKit.Make<NodeCreateJoinRoom>("NodeCreateJoinRoom", null).gameObject);
            Keep(SceneKit.Make<FakePlayer>("FakePlayer", null).gameObject);
            Keep(SceneKit.Make<PhotonNetworkManager>("PhotonNetworkManager", null).gameObject);
            // The random match listens from OnEnable: off until the room options' random button asks for
            // it, so that a room joined from the options is not answered twice.
            RandomCreateJoinRoom random = SceneKit.Make<RandomCreateJoinRoom>("RandomCreateJoinRoom", null);
            random.enabled = false;
            Keep(random.gameObject);

            ChatApiManager chat = SceneKit.Make<ChatApiManager>("ChatApiManager", null);
            chat.chatAppId = "snakes-and-ladders-chat";
            chat.ChannelsToJoinOnConnect = new[] { "SnakesAndLadders" };
            Keep(chat.gameObject);

            // LAN play: TAG's discovery and connection manager, the setup that uses it, and the
            // Android Wi-Fi hotspot flow with the objects its Java side answers.
            Keep(SceneKit.Make<LanManager>("NetworkManager", null).gameObject);
            Keep(SceneKit.Make<OfflineGameSetup>("OfflineGameSetup", null).gameObject);
            Keep(SceneKit.Make<WifiCallbacks>("WifiCallbacks", null).gameObject);
            Keep(SceneKit.Make<PermissionCallbacks>("PermissionCallbacks", null).gameObject);
            Keep(SceneKit.Make<WifiStarter>("WifiStarter", null).gameObject);
            Keep(SceneKit.Make<WifiController>("WifiController", null).gameObject);
            AnswerWifi();
        }

        // The match's board coins.
        public static void BuildGameplay()
        {
            SceneKit.Make<CoinsManager>("CoinsManager", null);
        }

        static GameObject Keep(GameObject g)
        {
            g.AddComponent<DoNotDestroy>();
            return g;
        }

        // ---- the device's Wi-Fi, as the Java plug-in (com.tag.wifi) answers ----

        static bool wifiOn, hotSpotOn;
        static Func<string, string, object[], object> otherAnswers;

        // Answers the Wi-Fi and permission calls; every other Java call goes to the answer set before.
        static void AnswerWifi()
        {
            Func<string, string, object[], object> mine = Wifi;
            if (AndroidJava.Answer != null && AndroidJava.Answer.Equals(mine)) return;
            otherAnswers = AndroidJava.Answer;
            AndroidJava.Answer = mine;
        }

        static object Wifi(string javaClass, string member, object[] args)
        {
            if (javaClass == "com.tag.wifi.PermissionUnity" && member == "requestPermission")
            {
                // The user grants it; the answer comes back as a message to the named object.
                GameObject target = GameObject.Find((string)args[0]);
                if (target != null) target.SendMessage("_onPermissionResult", "true");
                return null;
            }
            if (javaClass != "com.tag.wifi.WifiUnity")
                return otherAnswers == null ? null : otherAnswers(javaClass, member, args);
            switch (member)
            {
                case "isWifiOn": return wifiOn;
                case "enableWifi": wifiOn = (bool)args[0]; return null;
                case "isWifiHotSpotAvailable": return hotSpotOn;
                case "stopHotSpot": hotSpotOn = false; File.Delete(MyHotSpot); return true;
                case "startHotSpot":
                    hotSpotOn = true; wifiOn = false;
                    Directory.CreateDirectory(HotSpots);
                    File.WriteAllText(MyHotSpot, (string)args[0]);
                    Debug.Log("Wi-Fi hotspot " + args[0] + " started");
                    return true;
                case "ScanWifiHotSpot":
                    string[] names = OtherHotSpots();
                    Reply("_onWifiScanResult", JsonConvert.SerializeObject(new object[] { names, names.Select(n => "OPEN"), names.Select(n => false) }));
                    return null;
                case "ConnectToHotSpotWifi":
                    if (OtherHotSpots().Contains((string)args[0])) Reply("_onConnectedToWifiNetwork", args[0]);
                    else Reply("_onWifiConnectionFailed", "no network " + args[0]);
                    return null;
                default: return null;
            }
        }

        // The hotspots that the games on this machine started: a file each, named by the game's process.
        static readonly string HotSpots = Path.Combine(Path.GetTempPath(), "wifi-hotspots");
        static string MyHotSpot { get { return Path.Combine(HotSpots, Environment.ProcessId.ToString()); } }

        static string[] OtherHotSpots()
        {
            if (!Directory.Exists(HotSpots)) return new string[0];
            return Directory.GetFiles(HotSpots).Where(f => f != MyHotSpot && Running(Path.GetFileName(f))).Select(File.ReadAllText).ToArray();
        }

        static bool Running(string processId)
        {
            try { return !System.Diagnostics.Process.GetProcessById(int.Parse(processId)).HasExited; }
            catch (ArgumentException) { return false; }
        }

        // The device's answer, as a message to the object that the game's Java plug-in names.
        static void Reply(string message, object value)
        {
            GameObject target = GameObject.Find("WifiCallbacks");
            if (target != null) target.SendMessage(message, value);
        }
    }
}
