using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dialogue window. Each line is printed as `face: text` and waits for a tap; a question waits
/// for an answer.
/// </summary>
public class Chat : MonoBehaviour
{
	/// <summary>
	/// The chat open now, or null.
	/// </summary>
	public static Chat current { get; private set; }

	/// <summary>
	/// The index of the last answer, in the order the answers were given.
	/// </summary>
	public int lastAnswer;

	/// <summary>
	/// The line shown now, and the answers offered for it in the order shown (null for a line).
	/// </summary>
	public string line { get; private set; }
	public string[] answers { get; private set; }
	public bool isWaiting { get; private set; }

	private int[] _order;
	private bool _tapped;

	public static Chat Create()
	{
		current = new GameObject("Chat").AddComponent<Chat>();
		return current;
	}

	/// <summary>
	/// The player taps the shown line.
	/// </summary>
	public void Tap()
	{
		if (isWaiting && answers == null)
			_tapped = true;
	}

	/// <summary>
	/// The player picks the answer at this place in the shown order.
	/// </summary>
	public void Answer(int shown)
	{
		if (isWaiting && answers != null)
		{
			lastAnswer = _order[shown];
			_tapped = true;
		}
	}

	public IEnumerator SpeakLeft(string face, string text, float delay = 0f)
	{
		return Show(face + ": " + text, null, null, delay);
	}

	public IEnumerator SpeakRight(string face, string text, float delay = 0f)
	{
		return Show(face + ": " + text, null, null, delay);
	}

	public IEnumerator SpeakEmpty(string text, float delay = 0f)
	{
		return Show(text, null, null, delay);
	}

	public IEnumerator Question(string question, params string[] answers)
	{
		var order = new int[answers.Length];
		for (int i = 0; i < order.Length; i++)
			order[i] = i;
		return Show(question, answers, order, 0f);
	}

	/// <summary>
	/// Asks the question with the answers shown shuffled; lastAnswer is the index in answers.
	/// </summary>
	public IEnumerator QuestionShuffle(string question, string[] answers)
	{
		var order = new List<int>();
		for (int i = 0; i < answers.Length; i++)
			order.Insert(Random.Range(0, order.Count + 1), i);
		var shown = new string[answers.Length];
		for (int i = 0; i < shown.Length; i++)
			shown[i] = answers[order[i]];
		return Show(question, shown, order.ToArray(), 0f);
	}

	public IEnumerator Close()
	{
		if (current == this)
			current = null;
		Destroy(gameObject);
		yield return null;
	}

	private IEnumerator Show(string text, string[] shown, int[] order, float delay)
	{
		if (delay > 0f)
			yield return new WaitForSeconds(delay);
		line = text;
		answers = shown;
		_order = order;
		Debug.Log(shown == null ? text : text + " [" + string.Join(" | ", shown) + "]");
		_tapped = false;
		isWaiting = true;
		while (!_tapped)
			yield return null;
		isWaiting = false;
	}
}
