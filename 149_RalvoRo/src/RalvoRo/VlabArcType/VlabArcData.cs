/*
 * Pairs an object type with a count, both set by the constructor.
 */
using LabFramework;
namespace RalvoRo.VlabArcType
{
	public class VlabArcData
	{
		public ObjType objType;
		public int count;

		public VlabArcData(ObjType _objType, int _count)
		{
			objType = _objType;
			count = _count;
		}
	}
}
