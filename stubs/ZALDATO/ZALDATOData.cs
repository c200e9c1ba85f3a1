// Stand-in for the game maker's ad SDK (namespace ZALDATO): its start-up hooks and shared data. The server address
// comes from ZALDATO_SERVER (default http://127.0.0.1:8080/); the icon list is filled by the host.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZALDATO
{
    public static class ZALDATOInitAds
    {
        public static Action acFinish;
        public static Action<ZALDATOUpdataGame> acCheckUpdate;

        static ZALDATOInitAds()
        {
            Engine.Resetting += () => { acFinish = null; acCheckUpdate = null; };
        }
    }

    public class ZALDATOUpdataGame
    {
        public string updateMessage;
        public bool forceUpdate;
    }

    [Serializable]
    public class IconData
    {
        public int id;
        public string imageUrl;
        public string uri;
    }

    [Serializable]
    public class DataParse
    {
        public List<int> adIds;
    }

    public static class ZALDATOData
    {
        public static string GamePackage = "com.example.spaceshooter";
        public static string deviceID = "local-device";
        public static string gameID = "1";
        public static bool isShowBannerBottom = true;
        public static List<IconData> lstIcon = new List<IconData>();

        public static string zaldatoPostAction
        {
            get
            {
                string server = Environment.GetEnvironmentVariable("ZALDATO_SERVER");
                return (string.IsNullOrEmpty(server) ? "http://127.0.0.1:8080" : server.TrimEnd('/')) + "/";
            }
        }

        static ZALDATOData()
        {
            Engine.Resetting += () => lstIcon.Clear();
        }
    }
}
