/*
 * Declares the operations a pulley-group component exposes. They bind transforms by path to
 * pulleys, the handle, the tray and the dynamic group, move pulleys between the static and dynamic
 * groups, create and delete ropes, and query the handle force.
 */
namespace RalvoRo.ForceEngine
{
	public interface IPulleyGroupComponent
	{
		void SetEffectiveLineNumber(int effectiveLineNumber);
		/// <summary>
		/// Pulleys are addressed by string id throughout and transforms by path string, while axes
		/// are passed as a plain int rather than an enum.
		/// </summary>
		bool BindPulleyTransform(string pulleyId, string transformPath, int rotateAxis);
		bool PutPulleyIntoStaticGroup(string pulleyId);
		bool PutPulleyIntoDynamicGroup(string pulleyId);
		bool RemovePulleyFromStaticGroup(string pulleyId);
		bool RemovePulleyFromDynamicGroup(string pulleyId);
		bool BindHandleTransform(string transformPath, int moveAxis);
		bool BindTrayTransform(string transformPath, int moveAxis);
		bool BindDynamicGroupTransform(string transformPath, int moveAxis);

		//以定滑轮组为单位的功能
		bool CreatePulley(string pulleyId, string transformPath, int rotateAxis);
		bool DeletePulley(string pulleyId);
		bool SetHandleConnectPulley(string pulleyId, int dir);
		float GetHandleForceValue();
		void SetTrayMass(float value);
		bool InitLineRope(string pulleyId, string _startpath, string _endpath, string _body, string _pulleypath, int _type);
		bool RopeDefaultSetting(string _matpath, float _radius);
		bool DeleteRope(string ropeId);
		void SetDragObject(bool input);
		bool SetTrayConnectPulley(string pulleyId, int dir);
		bool SetMaxMoveDis(float dis);
		void ChangePulleyGroupType(int _type);
	}
}
