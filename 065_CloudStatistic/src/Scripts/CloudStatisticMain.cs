/*
 * Module startup that reads channel settings from streaming assets, copies the server ini into the
 * data path's Plugins folder, then initializes the statistic manager with those settings.
 */
using UnityEngine;
using System.IO;
using Tomato.Modularity;
using PriviZo.Statistic;

namespace CloudStatistic.Scripts
{
    [Module(ModuleName = "CloudStatistic", OnDemand = false)]

    public class CloudStatisticMain:IModule
	{

        public void Initialize(object parameter)
        {
            var filePath = Application.streamingAssetsPath + "/ThirdPlugins/CloudStatistic/Channel.json";

            // Without the channel file, the module returns and nothing is initialized.
            if (!File.Exists(filePath))
            {
                Debug.LogError("file is not exist");
                return;
            }

           var fileString = File.ReadAllText(filePath);

            ChannelInfo   info = JsonUtility.FromJson<ChannelInfo>(fileString);
            Debug.LogError("info channelName =  " + info.channelName);
            Debug.LogError("info Debug =  " + info.isDebug);
            string configDir = string.Empty;

			string source = System.IO.Path.Combine(Application.streamingAssetsPath,"ThirdPlugins/CloudStatistic/CloudServer.ini");
			string dest = System.IO.Path.Combine(Application.dataPath, "Plugins/CloudServer.ini");

                // The copy runs only when the destination is absent, so an existing ini is never
                // overwritten; a missing source skips the copy silently.
                if (File.Exists(source) && !File.Exists(dest))
			    {
				    File.Copy(source, dest);
		    	}

				configDir = System.IO.Path.Combine(Application.dataPath, "Plugins");

				// envType is cast straight to StatisticEnvType, so its integer must match that
				// enum's values; a false return only logs an error.
				if (!string.IsNullOrEmpty(configDir) && !StatisticManager.Instance.Initialize(configDir, info.appKey, info.appVersion, info.channelName, info.isDebug, (StatisticEnvType)info.envType))
				{
					Debug.LogError("cloud statistic init fail please check");
                }
            
        }
	}
    }
