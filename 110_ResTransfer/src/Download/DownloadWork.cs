/*
 * Bundles one download request: the data string, a file tag and the DownloadFinished callback,
 * which the constructor stores unchanged in public fields.
 */
using BestHTTP;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine;
using ResTransfer.FileCache;
using UnityEngine.Networking;

namespace ResTransfer.Download
{
    public class DownloadWork
    {
        public string downloadData;
        public string filetag;
        public DownloadFinished finished;

        public DownloadWork(string data, string tag, DownloadFinished callback)
        {
            downloadData = data;
            filetag = tag;
            finished = callback;
        }

    }
}
