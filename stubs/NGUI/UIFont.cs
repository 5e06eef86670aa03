// Stands in for NGUI's UIFont: measures printed text plainly, every glyph half a line wide.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle
	{
		None,
		Uncolored,
		Colored,
	}

	/// <summary>
	/// Size of the printed text in lines (multiply by the label's scale for pixels): the longest line's
	/// width and the number of lines. With encoding, colour codes like [ff0000] and [-] print nothing.
	/// </summary>

	public Vector2 CalculatePrintedSize (string text, bool encoding, SymbolStyle symbolStyle)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;

		int lines = 1;
		int longest = 0;
		int count = 0;

		for (int i = 0; i < text.Length; ++i)
		{
			char ch = text[i];

			if (ch == '\n')
			{
				++lines;
				count = 0;
				continue;
			}

			if (encoding && ch == '[')
			{
				int end = text.IndexOf(']', i);
				int len = end - i - 1;
				if (end > i && (len == 1 && text[i + 1] == '-' || len == 6 && IsHex(text.Substring(i + 1, 6))))
				{
					i = end;
					continue;
				}
			}

			if (++count > longest) longest = count;
		}
		return new Vector2(longest * 0.5f, lines);
	}

	static bool IsHex (string s)
	{
		foreach (char c in s)
			if (!((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F'))) return false;
		return true;
	}
}
