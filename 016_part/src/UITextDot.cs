/*
 * Shortens a UI Text that overflows its rect height and appends strMore. Update runs only when the
 * text differs from the last processed text. It then binary-searches the longest prefix that fits,
 * and AppedTextDot drops characters until the prefix plus strMore fits. A color tag is stripped
 * before measuring and put back around the final text. If the search fails, the full text is
 * restored and the parent chain is logged.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UITextDot : MonoBehaviour
{
    //省略的符号
    public string strMore = "...";

    public Vector3 tipsOffset = new Vector3(-0.43f, -0.13f, 0);

    private Text tvContent;
    /// <summary>
    /// The text being shortened; for rich text it holds only the color tag's inner text.
    /// </summary>
    private string strFullContent;
    private float height;
    /// <summary>
    /// The text as it stood after the last processing pass; Update compares against it so work runs
    /// only after a change.
    /// </summary>
    private string strLastContent;
    private string strOriginalContent;
    /// <summary>
    /// Counts binarySort calls in one pass. Going past the text length ends the search with an
    /// error.
    /// </summary>
    private int count;
    private bool isRichText;//是否是富文本
    private string richColorValue;
    /// <summary>
    /// Group 1 is the color value ('#' plus 6 to 8 hex digits) and group 2 is the inner text,
    /// matched lazily up to the first closing tag.
    /// </summary>
    private static readonly Regex richColorRegex = new Regex(@"<color=(#[0-9a-fA-F]{6,8})>(.*?)(</color>)");
    // Use this for initialization
    void Awake()
    {
        tvContent = this.GetComponent<Text>();
        if (tvContent)
        {
            strOriginalContent = tvContent.text;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (tvContent && strLastContent != tvContent.text)
        {
            // With a non-positive height nothing is processed and strLastContent is not updated,
            // so the check repeats on the next frame.
            height = tvContent.rectTransform.rect.height;
            if (height > 0)
            {
                DealTextContent();
            }
        }
    }
    private void DealTextContent()
    {
        // Only text whose preferred height exceeds the rect height is shortened; text that fits is
        // just recorded.
        if (tvContent.preferredHeight > height && !string.IsNullOrEmpty(tvContent.text))
        {
            strFullContent = tvContent.text;

            if (richColorRegex.IsMatch(strFullContent))     // 富文本
            {
                isRichText = true;

                // Each match overwrites both values, so with several color spans only the last
                // span's color and inner text are kept.
                foreach (Match match in richColorRegex.Matches(strFullContent))
                {
                    GroupCollection gc = match.Groups;
                    richColorValue = gc[1].Value;
                    strFullContent = gc[2].Value;
                }
            }
            else
            {
                isRichText = false;
            }

            count = 0;
            SetTipManager();
            //开始查分排序
            binarySort(strFullContent, 0, strFullContent.Length - 1);


        }
        // Recording the shortened output stops the next Update from processing the text it just
        // wrote.
        strLastContent = tvContent.text;
    }

    // 刷新 ToolTip 内容
    private void SetTipManager()
    {
    }

    //异常信息
    private void PrintPrefabPath(string logContent)
    {
        string pathName = "";
        GetPrefabName(this.transform, ref pathName);
        tvContent.text = strFullContent;
        strLastContent = strFullContent;

        Debug.LogErrorFormat("路径为{0}，内容为{1}，错误类型{2}", pathName, strFullContent, logContent);
    }

    private void GetPrefabName(Transform tf, ref string strName)
    {
        // Collects parent names up to, but not including, a parent named "MainCanvas" or the root.
        // A Text under Item under Panel under MainCanvas gives "_Item_Panel".
        if (tf && tf.parent && tf.parent.name != "MainCanvas")
        {
            strName += "_" + tf.parent.name;
            GetPrefabName(tf.parent, ref strName);
        }
    }
    /// <summary>
    /// 二分法排序检查字符串显示范围
    /// </summary>
    /// <returns>范围角标</returns>
    private void binarySort(string strBinary, int low, int high)
    {
        count++;
        // low > high means no length in the range was found where one more character first
        // overflows. Either failure restores the full text and logs an error.
        if (count > strFullContent.Length || low > high)
        {
            if (low > high)
            {
                PrintPrefabPath("low > high error");
            }
            else
            {
                PrintPrefabPath("binarySort error:{0}");
            }
        }
        else
        {
            // Each step measures the first iMid and the first iMid+1 characters, looking for a
            // length that fits where one more character overflows. With 20 characters where 12 fit
            // and 13 do not: mid 9 fits (low 10), mid 14 overflows (high 13), mid 11 fits (low
            // 12), and mid 12 matches, so 12 characters are kept.
            int iMid = (low + high) / 2;
            strBinary = strFullContent.Substring(0, iMid);
            tvContent.text = strBinary;
            float heightLow = tvContent.preferredHeight;
            strBinary = strFullContent.Substring(0, iMid + 1);
            tvContent.text = strBinary;
            float heightHigh = tvContent.preferredHeight;
            if (heightLow <= height && heightHigh > height)
            {
                AppedTextDot(strFullContent.Substring(0, iMid));
                return;
            }
            else
            {
                if (heightLow > height)
                {
                    high = iMid - 1;
                }
                else
                {
                    low = iMid + 1;
                }
                binarySort(strFullContent, low, high);
            }

        }


    }
    private void AppedTextDot(string strContent)
    {
        if (!string.IsNullOrEmpty(strContent) && strContent.Length > 1)
        {
            // Drops one character per round until the text plus strMore fits. "abcdefghijkl" first
            // tries "abcdefghijk...", then "abcdefghij...", and so on. The rounds also stop once
            // the kept text is no longer than strMore.
            strContent = strContent.Remove(strContent.Length - 1);
            tvContent.text = strContent + strMore;

            //重新计算高度，查看是否有空余位置
            if (tvContent.preferredHeight > height && strContent.Length > strMore.Length)
            {
                AppedTextDot(strContent);
            }
            else
            {
                // The stored color wraps the final text only after its length is settled; all
                // measurements were made on untagged text.
                if (isRichText)
                {
                    tvContent.text = string.Format("<color={0}>{1}</color>", richColorValue, tvContent.text);
                }
            }

        }
        else
        {
            // An empty or one-character prefix cannot be shortened further, so the full text is
            // restored and an error is logged.
            PrintPrefabPath("Append Text Dot Error");
        }
    }
}
