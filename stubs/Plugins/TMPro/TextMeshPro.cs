// Stand-in for TextMesh Pro: a text holder component (text, colour, alignment, size) with an estimated text bounds.
using UnityEngine;

namespace TMPro
{
	public enum TextAlignmentOptions
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}

	public class TextMeshPro : MonoBehaviour
	{
		string m_text = string.Empty;
		Color m_color = Color.white;
		float m_fontSize = 36f;
		TextAlignmentOptions m_alignment = TextAlignmentOptions.TopLeft;

		public string text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		public Color color
		{
			get { return m_color; }
			set { m_color = value; }
		}

		public float alpha
		{
			get { return m_color.a; }
			set { m_color = new Color(m_color.r, m_color.g, m_color.b, value); }
		}

		public float fontSize
		{
			get { return m_fontSize; }
			set { m_fontSize = value; }
		}

		public TextAlignmentOptions alignment
		{
			get { return m_alignment; }
			set { m_alignment = value; }
		}

		// Local-space box of the text: one line is fontSize/10 units high, a character half that wide.
		public Bounds bounds
		{
			get
			{
				if (string.IsNullOrEmpty(m_text))
				{
					return new Bounds(Vector3.zero, Vector3.zero);
				}
				string[] lines = m_text.Split('\n');
				int longest = 0;
				foreach (string line in lines)
				{
					if (line.Length > longest)
					{
						longest = line.Length;
					}
				}
				float lineHeight = m_fontSize / 10f;
				return new Bounds(Vector3.zero, new Vector3(longest * lineHeight * 0.5f, lines.Length * lineHeight, 0f));
			}
		}
	}
}
