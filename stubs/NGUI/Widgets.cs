// Stand-in for the NGUI plug-in: widgets as data (UIWidget, UILabel, UIFont, UISprite and its sliced/tiled kinds, UITexture, UIAtlas, UISpriteAnimation).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// Base of everything drawn. Nothing is drawn here: a widget keeps its settings for the game to read back.
public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public Color color = Color.white;
	public int depth = 0;
	public Pivot pivot = Pivot.Center;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	// Size in the widget's own units before its transform's scale: a sprite or texture is a unit
	// square scaled by its transform; a label is its printed text in font units (one line = 1).
	public virtual Vector2 relativeSize
	{
		get { return Vector2.one; }
	}

	// Sizes come from art that is not loaded here, so the transform is left as it is.
	public virtual void MakePixelPerfect()
	{
	}

	// Nothing is cached for drawing, so there is nothing to rebuild.
	public void MarkAsChanged()
	{
	}
}

// A font measured with a fixed glyph size: a narrow character is half a line high wide, a wide
// (CJK, full-width) one a whole line high; lines are one unit apart.
public class UIFont : MonoBehaviour
{
	public enum SymbolStyle
	{
		None,
		Uncolored,
		Colored,
	}

	public const float NarrowGlyph = 0.5f;
	public const float WideGlyph = 1f;

	static UIFont sDefault;

	// The font of a label that has none set: a shared one kept on NGUITools' hidden holder.
	internal static UIFont defaultFont
	{
		get
		{
			if (sDefault == null)
				sDefault = NGUITools.HiddenHolder().AddComponent<UIFont>();
			return sDefault;
		}
	}

	internal static bool IsWide(char c)
	{
		if (c < 0x1100)
			return false;
		if (c >= 0xFF61 && c <= 0xFFDC)   // half-width forms
			return false;
		if (char.IsLowSurrogate(c))
			return false;
		return true;
	}

	internal static float GlyphWidth(char c)
	{
		if (char.IsLowSurrogate(c))
			return 0f;      // counted with its high half
		if (c == '\r')
			return 0f;
		return IsWide(c) ? WideGlyph : NarrowGlyph;
	}

	// Length of a colour tag "[rrggbb]" or "[-]" starting at i, or 0.
	internal static int TagLength(string text, int i)
	{
		if (text[i] != '[')
			return 0;
		if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']')
			return 3;
		if (i + 7 < text.Length && text[i + 7] == ']')
		{
			for (int k = 1; k <= 6; k++)
			{
				if (!System.Uri.IsHexDigit(text[i + k]))
					return 0;
			}
			return 8;
		}
		return 0;
	}

	static float MeasureLine(string line, bool encoding)
	{
		float w = 0f;
		for (int i = 0; i < line.Length; i++)
		{
			if (encoding)
			{
				int tag = TagLength(line, i);
				if (tag > 0)
				{
					i += tag - 1;
					continue;
				}
			}
			w += GlyphWidth(line[i]);
		}
		return w;
	}

	// Width of the widest line and the number of lines, in font units.
	public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
	{
		if (string.IsNullOrEmpty(text))
			return Vector2.zero;
		string[] lines = text.Split('\n');
		float width = 0f;
		foreach (string line in lines)
		{
			float w = MeasureLine(line, encoding);
			if (w > width)
				width = w;
		}
		return new Vector2(width, lines.Length);
	}

	// Breaks the text into lines no wider than maxWidth (font units; 0 or less: no limit), at a space
	// when the line holds one, else between characters; keeps at most maxLineCount lines (0: all).
	public string WrapText(string text, float maxWidth, int maxLineCount, bool encoding, SymbolStyle symbolStyle)
	{
		if (string.IsNullOrEmpty(text))
			return text ?? "";
		List<string> lines = new List<string>();
		foreach (string paragraph in text.Split('\n'))
		{
			WrapParagraph(paragraph, maxWidth, encoding, lines);
			if (maxLineCount > 0 && lines.Count >= maxLineCount)
				break;
		}
		if (maxLineCount > 0 && lines.Count > maxLineCount)
			lines.RemoveRange(maxLineCount, lines.Count - maxLineCount);
		return string.Join("\n", lines.ToArray());
	}

	static void WrapParagraph(string text, float maxWidth, bool encoding, List<string> lines)
	{
		if (maxWidth <= 0f)
		{
			lines.Add(text);
			return;
		}
		StringBuilder line = new StringBuilder();
		float width = 0f;
		int lastSpace = -1;     // index in line of the last space, where a word may move down

		for (int i = 0; i < text.Length; i++)
		{
			if (encoding)
			{
				int tag = TagLength(text, i);
				if (tag > 0)
				{
					line.Append(text, i, tag);
					i += tag - 1;
					continue;
				}
			}
			char c = text[i];
			float w = GlyphWidth(c);

			if (c == ' ')
			{
				if (width + w > maxWidth && width > 0f)
				{
					// the space ends the line and is dropped
					lines.Add(line.ToString());
					line.Length = 0;
					width = 0f;
					lastSpace = -1;
					continue;
				}
				lastSpace = line.Length;
				line.Append(c);
				width += w;
				continue;
			}

			if (width + w > maxWidth && width > 0f)
			{
				if (!IsWide(c) && lastSpace >= 0)
				{
					// move the word being written down to the next line
					string head = line.ToString(0, lastSpace);
					string tail = line.ToString(lastSpace + 1, line.Length - lastSpace - 1);
					lines.Add(head);
					line.Length = 0;
					line.Append(tail);
					width = MeasureLine(tail, encoding);
					lastSpace = -1;
					if (width + w > maxWidth && width > 0f)
					{
						lines.Add(line.ToString());
						line.Length = 0;
						width = 0f;
					}
				}
				else
				{
					lines.Add(line.ToString());
					line.Length = 0;
					width = 0f;
					lastSpace = -1;
				}
			}
			line.Append(c);
			width += w;
		}
		lines.Add(line.ToString());
	}
}

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	[SerializeField] UIFont mFont;

	public string text = "";
	public int lineWidth = 0;
	public int maxLineCount = 0;
	public bool multiLine = true;
	public bool supportEncoding = true;
	public UIFont.SymbolStyle symbolStyle = UIFont.SymbolStyle.Uncolored;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public bool password = false;

	// Never null: a label without a font measures with the shared default one.
	public UIFont font
	{
		get { return mFont != null ? mFont : UIFont.defaultFont; }
		set { mFont = value; }
	}

	// The text as it would be printed: asterisks for a password, wrapped to lineWidth and cut to
	// maxLineCount lines (one line unless multiLine).
	public string processedText
	{
		get
		{
			string s = text ?? "";
			if (password)
				s = new string('*', s.Length);
			float scale = transform.localScale.x;
			float width = lineWidth > 0 ? lineWidth / (scale != 0f ? System.Math.Abs(scale) : 1f) : 0f;
			int lines = multiLine ? maxLineCount : 1;
			return font.WrapText(s, width, lines, supportEncoding && !password, symbolStyle);
		}
	}

	public override Vector2 relativeSize
	{
		get { return font.CalculatePrintedSize(processedText, supportEncoding && !password, symbolStyle); }
	}
}

// An atlas is only a name here; spriteNames lists the sprites it holds when a view gives them
// (UISpriteAnimation picks its frames from it).
public class UIAtlas : MonoBehaviour
{
	public List<string> spriteNames = new List<string>();

	public List<string> GetListOfSprites()
	{
		return new List<string>(spriteNames);
	}
}

public class UISprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
	}

	public UIAtlas atlas;
	public string spriteName = "";
	public Type type = Type.Simple;
}

public class UISlicedSprite : UISprite
{
	public UISlicedSprite()
	{
		type = Type.Sliced;
	}
}

public class UITiledSprite : UISlicedSprite
{
	public UITiledSprite()
	{
		type = Type.Tiled;
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Material material;
}

// Steps the UISprite on its object through the atlas sprites whose names start with namePrefix
// (in name order), framesPerSecond a second of game time; stops on the last frame unless loop.
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;

	UISprite mSprite;
	List<string> mFrames = new List<string>();
	float mDelta = 0f;
	int mIndex = 0;
	bool mActive = true;

	public int frames
	{
		get { return mFrames.Count; }
	}

	public bool isPlaying
	{
		get { return mActive; }
	}

	void Start()
	{
		RebuildSpriteList();
	}

	void Update()
	{
		if (!mActive || mFrames.Count < 2 || framesPerSecond <= 0 || mSprite == null)
			return;
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mDelta >= rate && mActive)
		{
			mDelta -= rate;
			if (++mIndex >= mFrames.Count)
			{
				if (loop)
					mIndex = 0;
				else
				{
					mIndex = mFrames.Count - 1;
					mActive = false;
				}
			}
			mSprite.spriteName = mFrames[mIndex];
		}
	}

	public void RebuildSpriteList()
	{
		if (mSprite == null)
			mSprite = GetComponent<UISprite>();
		mFrames.Clear();
		if (mSprite == null || mSprite.atlas == null)
			return;
		string prefix = namePrefix ?? "";
		foreach (string sprite in mSprite.atlas.spriteNames)
		{
			if (sprite != null && sprite.StartsWith(prefix, System.StringComparison.Ordinal))
				mFrames.Add(sprite);
		}
		mFrames.Sort(System.StringComparer.Ordinal);
	}

	public void Reset()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		if (mSprite != null && mFrames.Count > 0)
			mSprite.spriteName = mFrames[0];
	}
}
