using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;

namespace lannerex
{
    /// <summary>The product a game is opened from (the e-book reader's linked games).</summary>
    public enum ProductType
    {
        eEpubGame = 0,
    }

    /// <summary>
    /// Opens the game platform's games: the H5 game's page address on the platform host set by the caller,
    /// handed to cbGameUrl; a PC game by its program under ThirdApp/Lannerex/ID/.
    /// </summary>
    public class LannerexFunc
    {
        private static LannerexFunc _instance;
        public static LannerexFunc Instance
        {
            get { return _instance ?? (_instance = new LannerexFunc()); }
        }

        private string _host = "";

        /// <summary>Receives the page address of a requested H5 game.</summary>
        public Action<string> cbGameUrl;

        public void SetLannerexHost(string host)
        {
            _host = host ?? "";
        }

        public void RequestH5GameUrl(string gameId, ProductType productType, int clientType)
        {
            if (string.IsNullOrEmpty(gameId))
            {
                return;
            }
            string url = string.Format("{0}/h5game/{1}?productType={2}&clientType={3}", _host.TrimEnd('/'),
                Uri.EscapeDataString(gameId), (int)productType, clientType);
            if (cbGameUrl != null)
            {
                cbGameUrl(url);
            }
        }

        public void OpenPcGame(string gameId, ProductType productType, int clientType)
        {
            string exe = Path.Combine(Path.Combine(Path.GetDirectoryName(Application.dataPath), "ThirdApp/Lannerex"), gameId + "/Game.exe");
            if (!File.Exists(exe))
            {
                UnityEngine.Debug.LogError("OpenPcGame: " + exe + " not found");
                return;
            }
            Process.Start(new ProcessStartInfo(exe, string.Format("{0} {1}", (int)productType, clientType)) { UseShellExecute = false });
        }
    }
}
