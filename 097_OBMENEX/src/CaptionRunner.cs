/*
 * Shows lyric captions on two alternating rows: even-indexed lines go on _line1 and odd ones on
 * _line2. Each row has an Image overlay whose fillAmount shows how far the line has been sung.
 * Open loads the lines and lays out both rows. Process is then fed the playback time and moves a
 * word/line cursor forward, and SeekTo moves that cursor after a jump.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class CaptionRunner : MonoBehaviour
{
	[SerializeField]
	private Text _line1 = null;

	[SerializeField]
	private Text _line2 = null;



	[SerializeField]
	private Image _overColor1 = null;

	[SerializeField]
	private Image _overColor2 = null;

	private List<LrcLine> _lineList = null;

	bool _running = false;

	int _lineIdx = 0;
	int _wordIdx = 0;
	/// <summary>
	/// Holds the delayed row refresh started when a line ends, so SeekTo can cancel it before
	/// rebuilding the rows.
	/// </summary>
	Coroutine _delayRefreshCaption = null;

	// Use this for initialization
	void Start()
	{

	}

	/// <summary>
	/// Needs at least one line in lrc.LineList, because SetupCaption reads the line at index 0.
	/// </summary>
	public void Open(Lrc lrc)
	{
		_lineIdx = 0;
		_wordIdx = 0;

		_lineList = lrc.LineList;

		_line1.gameObject.SetActive(true);
		_line2.gameObject.SetActive(true);

		SetupCaption();
	}

	public void Close()
	{
		_line1.gameObject.SetActive(false);
		_line2.gameObject.SetActive(false);
	}

	/// <summary>
	/// Moves at most one word per call. Once currTime passes the current word's endTime, the cursor
	/// goes to the next word, or from a line's last word to the next line's first word. The caller
	/// must call this repeatedly with rising times.
	/// </summary>
	public void Process(long currTime)
	{
		List<LrcWord> words = _lineList[_lineIdx].wordList;
		if (currTime > words[_wordIdx].endTime)
		{
			if (_wordIdx < words.Count - 1)
			{
				_wordIdx++;
			}
			else
			{
				if (_lineIdx < _lineList.Count - 1)
				{
					if (_lineIdx % 2 == 0)
					{
						_overColor1.fillAmount = 1.0f;
					}
					else
					{
						_overColor2.fillAmount = 1.0f;
					}
					_lineIdx++;
					_wordIdx = 0;

					words = _lineList[_lineIdx].wordList;

					// The line after the new current line uses the same row as the line just
					// finished. That row gets its new text 1.5 seconds later, so the completed
					// line stays visible briefly.
					if (_lineIdx + 1 < _lineList.Count)
					{
						_delayRefreshCaption = StartCoroutine(RefreshCaption(_lineIdx + 1, _lineList[_lineIdx + 1].content ));
					}
				}
				else
				{
					_overColor1.fillAmount = 1.0f;
					_overColor2.fillAmount = 1.0f;
					Debug.Log("Caption End");
					return;
				}
			}

		}
		UpdatePercent(currTime);
	}

	/// <summary>
	/// Picks the first line whose last word ends after newTime, then the first word in it ending
	/// after newTime. For word end times 1000, 2000, 3000 and newTime 1500, that is word 1. If
	/// every line has ended, the cursor stays on the last word of the last line.
	/// </summary>
	public void SeekTo(long newTime)
	{

		for (int k = 0; k < _lineList.Count; k++)
		{
			List<LrcWord> words = _lineList[k].wordList;

			_lineIdx = k;
			_wordIdx = words.Count - 1;
			if (words[words.Count - 1].endTime > newTime)
			{
				_wordIdx = 0;

				for (int j = 0; j < words.Count; j++)
				{
					if (words[j].endTime > newTime)
					{
						_wordIdx = j;
						Debug.LogFormat("SeekTo {0} line,{1} words", k, j);
						break;
					}
				}

				break;
			}
		}


		if (_delayRefreshCaption != null)
		{
			StopCoroutine (_delayRefreshCaption);
		}

		SetupCaption();
	}


	/// <summary>
	/// Waiting for end of frame lets the Text update preferredWidth for the new content before the
	/// overlay width is copied from it. The percent argument lets a row start already filled.
	/// </summary>
	IEnumerator SetupLine1(string content,float percent = 0.0f)
	{
		_line1.text = content;

		//等待UI刷新
		yield return new WaitForEndOfFrame();

		//计算当前字幕实际显示大小
		_overColor1.fillAmount = percent;

		_overColor1.rectTransform.sizeDelta = new Vector2(_line1.preferredWidth, _overColor1.rectTransform.sizeDelta.y);
	}

	IEnumerator SetupLine2(string content)
	{
		_line2.text = content;

		//等待UI刷新
		yield return new WaitForEndOfFrame();

		//计算当前字幕实际显示大小
		_overColor2.fillAmount = 0f;

		_overColor2.rectTransform.sizeDelta = new Vector2(_line2.preferredWidth, _overColor2.rectTransform.sizeDelta.y);
	}


	void SetupCaption()
	{
		if (_lineIdx % 2 == 0)
		{
			StartCoroutine(SetupLine1 (_lineList[_lineIdx].content));
			if (_lineIdx + 1 < _lineList.Count)
			{
				StartCoroutine(SetupLine2 (_lineList [_lineIdx + 1].content));
			}
		}
		else
		{
			StartCoroutine (SetupLine2 (_lineList [_lineIdx].content));
			if (_lineIdx + 1 < _lineList.Count)
			{
				StartCoroutine (SetupLine1 (_lineList [_lineIdx+1].content));
			}else
			{
				// When the last line is odd, the other row keeps the previous line, shown fully
				// filled.
				StartCoroutine(SetupLine1(_lineList[_lineIdx-1].content, 1.0f));
			}
		}

	}
	IEnumerator RefreshCaption(int idx,string content)
	{		
		yield return new WaitForSeconds(1.5f);
		if (idx % 2 == 0)
		{
			StartCoroutine(SetupLine1(_lineList[idx].content));
		}
		else
		{
			StartCoroutine(SetupLine2(_lineList[idx].content));
		}
	}

	// 将当前播放时间换算成当前行的进度
	float ConvertToPrecent(long millisecond)
	{
		// Searches from the current word for the first word not yet ended. It returns (word index
		// + fraction of that word elapsed) / word count, or 0 before that word's beginTime.
		List<LrcWord> words = _lineList[_lineIdx].wordList;
		//找到当前行的字
		float percent = 0.0f;

		LrcWord w = null;
		int widx = 0;

		for (int i = _wordIdx; i < words.Count; i++)
		{
			if (millisecond <= words[i].endTime)
			{
				w = words[i];
				widx = i;
				break;
			}
		}

		if (w != null && millisecond > w.beginTime)
		{
			long totalTimespan = w.endTime - w.beginTime;

			float offsetPosition = (millisecond - w.beginTime) * 1.0f / totalTimespan;

			// For example, with 4 words, current word index 1 and halfway through it: (1 + 0.5) /
			// 4 = 0.375.
			percent = (widx + offsetPosition) * 1.0f / words.Count;
		}

		return percent;
	}

	void UpdatePercent(long currTime)
	{
		float percent = ConvertToPrecent(currTime);

		if (_lineIdx % 2 == 0)
		{
			_overColor1.fillAmount = percent;
		}
		else
		{
			_overColor2.fillAmount = percent;
		}
	}

}
