using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Shows the active line count and draws lines over the reels, each in its own colour. Line ids
/// start at 1: line n is lines[n - 1].
/// </summary>
public class SlotLineController : MonoBehaviour 
{
	public static SlotLineController current;
	public UILabel linesCountText;
	public List<UIWidget> lines = new List<UIWidget>();

	private static Color[] lineColors = new Color[] {
		Color.red, Color.green, Color.blue, Color.yellow, Color.cyan,
		Color.magenta, new Color(1f, 0.5f, 0f), new Color(0.5f, 0f, 1f), new Color(0f, 1f, 0.5f), new Color(1f, 0.5f, 0.7f)
	};

	private void Awake()
	{
		current = this;
		EventAggregator.AddListener(ESlotEvent.SlotEventShowLines, OnShowLines);
	}

	private void OnDestroy()
	{
		EventAggregator.RemoveListener(ESlotEvent.SlotEventShowLines, OnShowLines);
	}

	private void Start()
	{
		Hide();
	}

	/// <summary>
	/// Colours repeat every ten lines; a combination without a line (-1) is white.
	/// </summary>
	public static Color GetLineColor(int line)
	{
		return line < 1 ? Color.white : lineColors[(line - 1) % lineColors.Length];
	}

	/// <summary>
	/// Shows lines 1 to count for a second.
	/// </summary>
	public void ShowLines(int count)
	{
		linesCountText.text = count.ToString();
		Show(Enumerable.Range(1, count).ToArray(), 1f);
	}

	private void OnShowLines(EventMessage mes)
	{
		MessageShowLines message = (MessageShowLines)mes;
		Show(message.lines, message.playingTime);
	}

	private void Show(int[] ids, float time)
	{
		Hide();
		foreach (int line in ids)
		{
			// Ids without a line object are skipped.
			if (line >= 1 && line <= lines.Count)
			{
				lines[line - 1].color = GetLineColor(line);
				lines[line - 1].gameObject.SetActive(true);
			}
		}
		StopCoroutine("WaitAndHide");
		StartCoroutine("WaitAndHide", time);
	}

	private IEnumerator WaitAndHide(float time)
	{
		yield return new WaitForSeconds(time);
		Hide();
	}

	private void Hide()
	{
		foreach (UIWidget line in lines)
		{
			line.gameObject.SetActive(false);
		}
	}
}
