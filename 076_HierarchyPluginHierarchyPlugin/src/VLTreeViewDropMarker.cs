/*
 * Shows where a dragged tree row would land: a frame over the target row for a Middle drop, or a
 * line along its top or bottom edge for Top and Bottom drops. Awake binds both images, caches
 * their rects and hides them. ShowMark hides everything, then enables one image and positions it
 * from the target's local position and rect, converted into world space through the target's
 * parent.
 */
using UnityEngine;
using UnityEngine.UI;
using HierarchyPlugin.HierarchyPlugin;
using NDPluginsKit;

namespace HierarchyPlugin.HierarchyPlugin
{
	/// <summary>
	/// 树形控件拖曳标记,用来表示拖曳操作会执行的位置
	/// </summary>
	public class VLTreeViewDropMarker : MonoBehaviour
	{
		/// <summary>
		/// 拖曳放在一个节点中间
		/// </summary>
		[SerializeField]
		private Image frameImg;
		private RectTransform frameRecTrans;
		
		/// <summary>
		/// 拖曳放在线段上方或者下方
		/// </summary>
		[SerializeField]
		private Image lineImg;
		private RectTransform lineRecTrans;

		/// <summary>
		/// 标记偏移量，用来修正拖曳标记在线的上方或者下方
		/// </summary>
		private float offset = 0f;
		
		/// <summary>
		/// 拖曳放在线段上方或者下方时，线段和节点之间的水平方向间距
		/// </summary>
		[SerializeField]
		private float xSpacing = 30f;
		
		void Awake()
		{
			// InitView looks the images up by child name and assigns them over the serialized
			// values before their RectTransforms are read.
			InitView();
			
			frameRecTrans = frameImg.gameObject.GetComponent<RectTransform>();
			lineRecTrans = lineImg.gameObject.GetComponent<RectTransform>();
			
			Hide();
		}

		/// <summary>
		/// 获得内部视图组件
		/// </summary>
		private void InitView()
		{
			var vlUIBind = new VLUIBind(transform);
			if (vlUIBind != null)
			{
				frameImg = vlUIBind.GetComponent<Image>("FrameImage");
				lineImg = vlUIBind.GetComponent<Image>("LineImage");
			}
		}
		
		/// <summary>
		/// 设置拖曳标记位置的偏移量
		/// </summary>
		/// <param name="_offset"></param>
		public void SetOffset(float _offset)
		{
			offset = _offset;
		}
		
		/// <summary>
		/// 隐藏所有拖曳标记
		/// </summary>
		public void Hide()
		{
			frameImg.enabled = false;
			lineImg.enabled = false;
		}

		/// <summary>
		/// 显示拖曳标记
		/// </summary>
		/// <param name="target">根据指定的目标节点来显示拖曳标记</param>
		/// <param name="data">拖拽数据</param>
		/// <param name="identOffset">缩进偏移量</param>
		public void ShowMark(RectTransform target, VLTreeViewUIHandlerEventData data, float identOffset)
		{
			//先隐藏所有的拖曳标记
			Hide();

			if (data.partType == VLTreeViewUIHandlerEventData.VLTreeViewHandlerPosType.Middle)
			{
				frameImg.enabled = true;
				
				Vector3 framePos = new Vector3(
					target.transform.localPosition.x + target.rect.xMin,
					target.transform.localPosition.y + target.rect.center.y,
					target.transform.localPosition.z
				);
				
				// Only the frame's vertical position follows the target; its x and z stay where
				// they were.
				frameRecTrans.position = new Vector3(
					frameRecTrans.position.x,
					target.transform.parent.TransformPoint(framePos).y,
					frameRecTrans.position.z
				);
			}
			else if (data.partType == VLTreeViewUIHandlerEventData.VLTreeViewHandlerPosType.Top)
			{
				lineImg.enabled = true;
				// The line starts xSpacing plus the indent past the row's left edge and sits
				// offset above its top edge. Example: local y 0, rect.yMax 15 and offset 2 give y
				// 17 in the parent's space.
				Vector3 linePos = new Vector3(
					target.transform.localPosition.x + target.rect.xMin + xSpacing + identOffset,
					target.transform.localPosition.y + target.rect.yMax + offset,
					target.transform.localPosition.z
				);
				lineRecTrans.position = new Vector3(
					target.transform.parent.TransformPoint(linePos).x,
					target.transform.parent.TransformPoint(linePos).y,
					lineRecTrans.position.z
				);
			}
			else if (data.partType == VLTreeViewUIHandlerEventData.VLTreeViewHandlerPosType.Bottom)
			{
				lineImg.enabled = true;
				// Mirrors the Top case, but offset is subtracted so the line sits below the bottom
				// edge.
				Vector3 linePos = new Vector3(
					target.transform.localPosition.x + target.rect.xMin + xSpacing + identOffset,
					target.transform.localPosition.y + target.rect.yMin - offset,
					target.transform.localPosition.z
				);
				lineRecTrans.position = new Vector3(
					target.transform.parent.TransformPoint(linePos).x,
					target.transform.parent.TransformPoint(linePos).y,
					lineRecTrans.position.z
				);
			}
		}
	
		private void AdjustLineLength(RectTransform target)
		{
			// Shortens the line by xSpacing on each side. Example: a target width of 300 with
			// xSpacing 30 gives 240.
			lineRecTrans.sizeDelta = new Vector2(target.sizeDelta.x - 2f * xSpacing, lineRecTrans.sizeDelta.y);
		}
	}
}
