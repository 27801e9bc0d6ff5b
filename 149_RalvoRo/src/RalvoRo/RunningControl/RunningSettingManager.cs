/*
 * Singleton holder that creates a RunningSettingControl on first access to CurrentControl and
 * returns that same instance afterwards.
 */
using LabFramework;
namespace RalvoRo.RunningControl
{
	public class RunningSettingManager : Singleton<RunningSettingManager>
	{
		private IRunningSettingControl _currentControl;
		public IRunningSettingControl CurrentControl 
		{
			get {
				if (_currentControl == null) {
					_currentControl = new RunningSettingControl();
				}
				return _currentControl;            
			}
		}
	}
}
