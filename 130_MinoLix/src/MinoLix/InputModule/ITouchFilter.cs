using SRInputDeviceLib;
using UnityEngine;

namespace MinoLix.InputModule
{
	//触控过滤器接口
	public interface ITouchFilter
	{
		//过滤触控，返回过滤后保留的触控列表
		ISRFingerList Apply(ISRFingerList touches);
	}
}
