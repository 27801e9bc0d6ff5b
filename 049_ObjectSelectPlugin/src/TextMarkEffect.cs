/*
 * Placed on a GameObject with a Text, it creates a sibling TextMark on Awake, just before the Text
 * in its parent, and forwards highlight and underline calls to it. The forwarding methods do
 * nothing while no TextMark is linked, as when the Text or its parent is missing at Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextMarkEffect : MonoBehaviour
{
	private Text m_text;
	private TextMark m_mark;

	static Material s_textMaterial;

	/// <summary>
	/// Built once, on first access, from the UI/Default shader with render queue 3001, and then
	/// shared by every instance.
	/// </summary>
	public static Material textMaterial
	{
		get
		{
			if (s_textMaterial == null)
			{
				s_textMaterial = new Material(Shader.Find("UI/Default"));
				s_textMaterial.renderQueue = 3001;
			}

			return s_textMaterial;
		}
	}

	// Use this for initialization
	void Awake()
	{
		m_text = GetComponent<Text>();

		GameObject goMark = new GameObject("TextMark", typeof(RectTransform), typeof(TextMark), typeof(CanvasRenderer));
		if (m_text == false || m_text.transform.parent == null)
		{
			return;
		}

		goMark.transform.SetParent(m_text.transform.parent);
		goMark.transform.localPosition = Vector3.zero;
		goMark.transform.localRotation = Quaternion.identity;
		goMark.transform.localScale = Vector3.one;

		int mysSblingIndex = m_text.transform.GetSiblingIndex();
		// Taking the Text's sibling index moves the Text one place later, so the mark renders
		// first and shows behind the text.
		goMark.transform.SetSiblingIndex(mysSblingIndex);

		// Text遮罩逻辑
		m_mark = goMark.GetComponent<TextMark>();
		if (m_text && m_mark)
		{
			// Raycasts are off so that pointer hits go to the Text rather than to the overlay.
			m_mark.raycastTarget = false;
			m_mark.SetText(m_text);
		}
	}

	/// <summary>
	/// 设置背景高亮显示区域
	/// </summary>
	/// <param name="nBegin"></param>
	/// <param name="nEnd"></param>
	public void SetBgColor(int nBegin, int nEnd, Color color)
	{
		if (m_mark)
		{
			m_mark.SetBgColor(nBegin, nEnd, color);
		}
	}

	public void UnBgColor(int nBegin, int nEnd)
	{
		if (m_mark)
		{
			m_mark.UnBgColor(nBegin, nEnd);
		}
	}

	public void UnBgColor()
	{
		if (m_mark)
		{
			m_mark.UnBgColor();
		}
	}

	/// <summary>
	/// 设置下划线
	/// </summary>
	/// <param name="nBegin"></param>
	/// <param name="nEnd"></param>
	public void SetUnderline(int nBegin, int nEnd, Color color)
	{
		if (m_mark)
		{
			m_mark.SetUnderline(nBegin, nEnd, color);
		}
	}

	public void UnUnderline(int nBegin, int nEnd)
	{
		if (m_mark)
		{
			m_mark.UnUnderline(nBegin, nEnd);
		}
	}

	public void UnUnderline()
	{
		if (m_mark)
		{
			m_mark.UnUnderline();
		}
	}
}
