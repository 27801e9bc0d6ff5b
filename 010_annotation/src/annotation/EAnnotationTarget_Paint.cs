/*
 * Data for a paint target: two page GUIDs and a resource ID.
 */
using UnityEngine;

namespace annotation
{
	public class EAnnotationTarget_Paint : EAnnotationTarget
	{
		public string left_Page_Guid;
        public string Right_Page_Guid;
        public string resID;
    }
}
