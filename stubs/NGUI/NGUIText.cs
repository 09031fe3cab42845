// Stand-in for NGUI's NGUIText: the colour encoding and symbol stripping the game calls, and the
// plain measure of text that UILabel uses (no fonts are drawn).
using UnityEngine;
using System.Text;

static public class NGUIText
{
	/// <summary>
	/// The colour as "RRGGBB", as it goes inside a [RRGGBB] tag.
	/// </summary>
	static public string EncodeColor (Color c)
	{
		int r = Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255f);
		int g = Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255f);
		int b = Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255f);
		return string.Format("{0:X2}{1:X2}{2:X2}", r, g, b);
	}

	/// <summary>
	/// The text without its [..] markup ([RRGGBB], [-], [b], [url=..] and the like).
	/// </summary>
	static public string StripSymbols (string text)
	{
		if (text == null) return null;
		StringBuilder sb = new StringBuilder(text.Length);

		for (int i = 0; i < text.Length; )
		{
			int len = ParseSymbol(text, i);
			if (len > 0) { i += len; continue; }
			sb.Append(text[i]);
			++i;
		}
		return sb.ToString();
	}

	/// <summary>
	/// Length of the markup symbol starting at index, or 0 if there is none.
	/// </summary>
	static public int ParseSymbol (string text, int index)
	{
		if (text[index] != '[') return 0;
		int end = text.IndexOf(']', index);
		if (end < 0) return 0;

		string sym = text.Substring(index + 1, end - index - 1);
		switch (sym)
		{
		case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u":
		case "s": case "/s": case "sub": case "/sub": case "sup": case "/sup": case "/url": case "/c": case "c":
			return end - index + 1;
		}
		if (sym.StartsWith("url=")) return end - index + 1;
		if ((sym.Length == 6 || sym.Length == 8) && IsHex(sym)) return end - index + 1;
		return 0;
	}

	static bool IsHex (string s)
	{
		for (int i = 0; i < s.Length; ++i)
		{
			char ch = s[i];
			if (!((ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F'))) return false;
		}
		return true;
	}

	/// <summary>
	/// Width of a printed character: full-width scripts take a whole em, others half of one.
	/// </summary>
	static public float GetGlyphWidth (char ch, int fontSize)
	{
		if (ch >= 0x1100 && (ch <= 0x115F || (ch >= 0x2E80 && ch <= 0xA4CF) || (ch >= 0xAC00 && ch <= 0xD7A3) ||
			(ch >= 0xF900 && ch <= 0xFAFF) || (ch >= 0xFF00 && ch <= 0xFF60)))
			return fontSize;
		return fontSize * 0.5f;
	}

	/// <summary>
	/// Wraps the text into lines no wider than maxWidth (0 = no limit) and returns the printed
	/// text with its size.
	/// </summary>
	static public string WrapText (string text, int fontSize, float maxWidth, bool encoding, out Vector2 size)
	{
		StringBuilder sb = new StringBuilder(text.Length);
		float x = 0f, widest = 0f;
		int lines = 1;

		for (int i = 0; i < text.Length; )
		{
			int len = encoding ? ParseSymbol(text, i) : 0;
			if (len > 0)
			{
				sb.Append(text, i, len);
				i += len;
				continue;
			}

			char ch = text[i++];
			if (ch == '\n')
			{
				sb.Append(ch);
				widest = Mathf.Max(widest, x);
				x = 0f;
				++lines;
				continue;
			}

			float w = GetGlyphWidth(ch, fontSize);
			if (maxWidth > 0f && x > 0f && x + w > maxWidth)
			{
				sb.Append('\n');
				widest = Mathf.Max(widest, x);
				x = 0f;
				++lines;
				if (ch == ' ') continue;
			}
			sb.Append(ch);
			x += w;
		}
		widest = Mathf.Max(widest, x);
		size = new Vector2(widest, text.Length == 0 ? 0f : lines * fontSize);
		return sb.ToString();
	}
}
