using System.Collections;
using UnityEngine;

/// <summary>
/// A dialogue window. Each line waits for a tap; a question waits for an answer.
/// </summary>
public class Chat : MonoBehaviour
{
	/// <summary>
	/// The index of the last answer, in the order the answers were given.
	/// </summary>
	public int lastAnswer;

	/// <summary>
	/// A line said by the face on the left, after delay seconds.
	/// </summary>
	public IEnumerator SpeakLeft(string face, string text, float delay = 0f)
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// A line said by the face on the right, after delay seconds.
	/// </summary>
	public IEnumerator SpeakRight(string face, string text, float delay = 0f)
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// A narrator line without a face, after delay seconds.
	/// </summary>
	public IEnumerator SpeakEmpty(string text, float delay = 0f)
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// Asks the question and waits for an answer (lastAnswer).
	/// </summary>
	public IEnumerator Question(string question, params string[] answers)
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// Asks the question with the answers shown shuffled; lastAnswer is the index in answers.
	/// </summary>
	public IEnumerator QuestionShuffle(string question, string[] answers)
	{
		throw new System.NotImplementedException("world map");
	}

	public IEnumerator Close()
	{
		throw new System.NotImplementedException("world map");
	}
}
