/*
 * Contract for downloading a resource by guid and ResType, with callback-reported completion.
 */
using System;

namespace PostProcessing.Common
{
    public interface IDownloader
	{
		void Download(string guid, ResType resType, Action<string> completeCallback, Action<float> progressCallback = null);

		void Init(Action<bool> completeCallback);
	}
}
