// Starts the servers' stand-ins on 127.0.0.1 and points the game's addresses at them.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Services
    {
        // With fixed ports (the host), a second host on this machine finds them taken and uses the
        // first one's servers, so two games can meet; tests take free ports.
        public static void Start(bool freePorts)
        {
            try { Servers.GameServer.Start(freePorts ? 0 : 4567, freePorts ? 0 : 8080); }
            catch (Exception e) { Console.WriteLine("[host] game server not started here: " + e.Message); }
            if (Servers.GameServer.IsRunning) URLConstants.ServerAddress = Servers.GameServer.HttpUrl;
            // The internet check asks the game server's stand-in; INTERNET_CHECK_URL may name another local address.
            URLConstants.InternetCheckURL = Environment.GetEnvironmentVariable("INTERNET_CHECK_URL") ?? URLConstants.ServerAddress;

            try { Servers.Firebase.FirebaseServer.Start(freePorts ? 0 : 9000, Path.Combine(Application.persistentDataPath, "firebase.json")); }
            catch (Exception e) { Console.WriteLine("[host] Firebase stand-in not started here: " + e.Message); }
            if (Servers.Firebase.FirebaseServer.IsRunning) URLConstants.FirebaseURL = Servers.Firebase.FirebaseServer.Url;

            // The Photon cloud's stand-in; PHOTON_CLOUD_PORT names the one another game (a test) serves.
            string photonPort = Environment.GetEnvironmentVariable("PHOTON_CLOUD_PORT");
            if (photonPort != null) PhotonCloudServer.Port = int.Parse(photonPort);
            else
            {
                try { PhotonCloudServer.Start(freePorts ? 0 : PhotonCloudServer.Port); }
                catch (Exception e) { Console.WriteLine("[host] Photon cloud not started here: " + e.Message); }
            }

            // The LAN search goes to this machine's other games, not the LAN's broadcast address.
            TAG.LocalNetwork.Peer2Peer.NetworkManager.BroadcastAddress = System.Net.IPAddress.Loopback;
        }

        public static void Stop()
        {
            Servers.GameServer.Stop();
            Servers.Firebase.FirebaseServer.Stop();
            PhotonCloudServer.Stop();
        }
    }
}
