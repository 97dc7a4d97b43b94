/*
 * Holds a sprite font's per-character quads and builds a text Mesh from a string. BuildMesh first
 * splits the text into lines at newlines and, when a wrap width is given, at the last whitespace
 * before a character that would overflow, recording each line's width. It then places each
 * character as a textured quad, starting each line at the offset given by the alignment and anchor
 * helpers and advancing by each character's width. CharMap is built from m_chars on first use, so
 * m_chars is read only once.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteFont : ScriptableObject {
	[System.Serializable]
	public class SpriteChar {
		/// <summary>
		/// Character code; the key under which CharMap stores this entry.
		/// </summary>
		public int m_index;
		/// <summary>
		/// Advance to the next character, also summed for wrapping and alignment.
		/// </summary>
		public float m_width;
		public Rect m_uv;
		/// <summary>
		/// Quad corners relative to the pen position; m_uv gives the matching texture area.
		/// </summary>
		public Rect m_vert;
	}
	
	public SpriteChar[] m_chars;
	public float m_lineSpacing;
	/// <summary>
	/// Added to every vertex of the generated mesh.
	/// </summary>
	public Vector2 m_offset;

	protected Dictionary<int, SpriteChar> m_charMap;

	protected Dictionary<int, SpriteChar> CharMap {
		get {
			if (m_charMap == null) {
				m_charMap = new Dictionary<int, SpriteChar>();
				foreach (SpriteChar entry in m_chars) {
					// A later entry with the same m_index replaces an earlier one.
					m_charMap[entry.m_index] = entry;
				}
			}
			return m_charMap;
		}
	}

	/// <summary>
	/// Gives the x where a line starts. With Center alignment and a middle anchor, a 40-wide line
	/// starts at -20; with Right alignment and a left anchor, max width 100 and line width 40, it
	/// starts at 60.
	/// </summary>
	public static float GetHorizontalOffset(TextAlignment alignment, TextAnchor anchor, float currentLineWidth, float maxLineWidth, bool forceInteger) {
		float offset;
		
		if (alignment == TextAlignment.Left) {
			if (anchor == TextAnchor.UpperLeft || anchor == TextAnchor.MiddleLeft || anchor == TextAnchor.LowerLeft) {
				offset = 0f;
			} else if (anchor == TextAnchor.UpperCenter || anchor == TextAnchor.MiddleCenter || anchor == TextAnchor.LowerCenter) {
				offset = -maxLineWidth / 2f;
			} else {
				offset = -maxLineWidth;
			}
		} else if (alignment == TextAlignment.Center) {
			if (anchor == TextAnchor.UpperLeft || anchor == TextAnchor.MiddleLeft || anchor == TextAnchor.LowerLeft) {
				offset = (maxLineWidth - currentLineWidth) / 2f;
			} else if (anchor == TextAnchor.UpperCenter || anchor == TextAnchor.MiddleCenter || anchor == TextAnchor.LowerCenter) {
				offset = -currentLineWidth / 2f;
			} else {
				offset = (-currentLineWidth - maxLineWidth) / 2f;
			}
		} else {
			if (anchor == TextAnchor.UpperLeft || anchor == TextAnchor.MiddleLeft || anchor == TextAnchor.LowerLeft) {
				offset = maxLineWidth - currentLineWidth;
			} else if (anchor == TextAnchor.UpperCenter || anchor == TextAnchor.MiddleCenter || anchor == TextAnchor.LowerCenter) {
				offset = maxLineWidth / 2 - currentLineWidth;
			} else {
				offset = -currentLineWidth;
			}
		}

		if (forceInteger) {
			// The cast truncates toward zero, so -20.5 becomes -20.
			offset = (int)offset;
		}

		return offset;
	}
	
	public static float GetVerticalOffset(TextAnchor anchor, int lineNumber, int lineTotal, float lineSpacing, bool forceInteger) {
		float offset;
		
		if (anchor == TextAnchor.UpperLeft || anchor == TextAnchor.UpperCenter || anchor == TextAnchor.UpperRight) {
			offset = lineNumber * -lineSpacing;
		} else if (anchor == TextAnchor.MiddleLeft || anchor == TextAnchor.MiddleCenter || anchor == TextAnchor.MiddleRight) {
			offset = (lineNumber * -lineSpacing) + (lineTotal * lineSpacing / 2f);
		} else {
			offset = (lineNumber * -lineSpacing) + (lineTotal * lineSpacing);
		}

		if (forceInteger) {
			offset = (int)offset;
		}
		
		return offset;
	}
	
	public Mesh BuildMesh(string text) {
		return BuildMesh(text, TextAlignment.Left, TextAnchor.MiddleCenter, 1, false, 0);
	}
		
	public Mesh BuildMesh(string text, TextAlignment alignment, TextAnchor anchor, float linespaceMultiplier, bool forceIntegerOffset, float wrapWidth) {
		if (text == null) {
			text = string.Empty;
		}
		
		Mesh mesh = new Mesh();
		
		// Sized for every input character; slots for newlines and unsupported characters stay
		// zero, forming zero-area triangles.
		Vector3[] vertices = new Vector3[text.Length * 4];
		Vector2[] uvs = new Vector2[vertices.Length];
		int[] triangles = new int[text.Length * 6];
		
		List<float> widths = new List<float>();

		List<List<char>> lines = new List<List<char>>();
		List<char> currentLine = new List<char>();
		lines.Add(currentLine);

		float currentWidth = 0f;
		float maxWidth = 0f;

		// Position in currentLine of the latest whitespace, the wrap point; 0 means none.
		int lineStartChar = 0;

		// Determine where newlines go in the text string
		for (int i = 0; i < text.Length; ++i) {
			if (text[i] == '\n') {
				widths.Add(currentWidth);
				maxWidth = Mathf.Max(currentWidth, maxWidth);
				currentWidth = 0f;
				currentLine = new List<char>();
				lines.Add(currentLine);
				lineStartChar = 0;
			} else if (!CharMap.ContainsKey(text[i])) {
				Debug.LogError("Font " + this.name + " does not support the character '" + text[i] + "' (StrPos " + i + " Code " + (int)text[i] + ")");
			} else if (wrapWidth > 0 && currentWidth + CharMap[text[i]].m_width > wrapWidth) {
				// Whitespace that overflows starts a new line and is itself dropped.
				if (char.IsWhiteSpace(text[i])) {
					widths.Add(currentWidth);
					maxWidth = Mathf.Max(currentWidth, maxWidth);
					currentWidth = 0f;
					currentLine = new List<char>();
					lines.Add(currentLine);
					lineStartChar = 0;
				} else if (lineStartChar > 0) {
					var newLine = new List<char>();
					var newWidth = 0f;
					newLine.AddRange(currentLine.GetRange(lineStartChar + 1, currentLine.Count - (lineStartChar + 1)));
					for (int j = lineStartChar + 1; j < currentLine.Count; ++j) {
						var w = CharMap[currentLine[j]].m_width;
						currentWidth -= w;
						newWidth += w;
					}
					currentWidth -= CharMap[currentLine[lineStartChar]].m_width;
					currentLine.RemoveRange(lineStartChar, currentLine.Count - lineStartChar);
					
					widths.Add(currentWidth);
					maxWidth = Mathf.Max(currentWidth, maxWidth);
					
					currentLine = newLine;
					currentWidth = newWidth;
					lines.Add(newLine);
					lineStartChar = 0;

					currentWidth += CharMap[text[i]].m_width;
					currentLine.Add(text[i]);
				} else {
					currentWidth += CharMap[text[i]].m_width;
					currentLine.Add(text[i]);
				}
			} else {
				currentWidth += CharMap[text[i]].m_width;
				currentLine.Add(text[i]);
				if (char.IsWhiteSpace(text[i])) {
					lineStartChar = currentLine.Count - 1;
				}
			}
		}

		// Records the last line, so widths has one entry per entry in lines.
		widths.Add(currentWidth);
		maxWidth = Mathf.Max(currentWidth, maxWidth);
		
		// Generate mesh data
		int totalChars = 0;
		for (int line = 0; line < lines.Count; ++line) {
			float horizontalOffset = GetHorizontalOffset(alignment, anchor, widths[line], maxWidth, forceIntegerOffset);

			float verticalOffset = GetVerticalOffset(anchor, line, widths.Count, m_lineSpacing * linespaceMultiplier, forceIntegerOffset);
			
			for (int i = 0; i < lines[line].Count; ++i) {
				if (!CharMap.ContainsKey(lines[line][i])) {
					totalChars++;
					continue;
				}
				SpriteChar thisChar = CharMap[lines[line][i]];

				int vertIndex = totalChars * 4;
				int triIndex = totalChars * 6;

				// Corners go bottom-left, bottom-right, top-left, top-right; the UVs below pair
				// the quad's bottom with m_uv.yMax, flipping the texture vertically.
				vertices[vertIndex] = new Vector3(
					thisChar.m_vert.x + horizontalOffset + m_offset.x,
					thisChar.m_vert.y + verticalOffset + m_offset.y,
					0);

				vertices[vertIndex + 1] = new Vector3(
					thisChar.m_vert.xMax + horizontalOffset + m_offset.x,
					thisChar.m_vert.y + verticalOffset + m_offset.y,
					0);

				vertices[vertIndex + 2] = new Vector3(
					thisChar.m_vert.x + horizontalOffset + m_offset.x,
					thisChar.m_vert.yMax + verticalOffset + m_offset.y,
					0);

				vertices[vertIndex + 3] = new Vector3(
					thisChar.m_vert.xMax + horizontalOffset + m_offset.x,
					thisChar.m_vert.yMax + verticalOffset + m_offset.y,
					0);

				uvs[vertIndex] = new Vector2(
					thisChar.m_uv.x,
					thisChar.m_uv.yMax);
				
				uvs[vertIndex + 1] = new Vector2(
					thisChar.m_uv.xMax,
					thisChar.m_uv.yMax);

				uvs[vertIndex + 2] = new Vector2(
					thisChar.m_uv.x,
					thisChar.m_uv.y);
				
				uvs[vertIndex + 3] = new Vector2(
					thisChar.m_uv.xMax,
					thisChar.m_uv.y);

				// Two triangles per quad, (0, 1, 2) and (1, 3, 2), wound the same way.
				triangles[triIndex] = vertIndex;
				triangles[triIndex + 1] = vertIndex + 1;
				triangles[triIndex + 2] = vertIndex + 2;
				triangles[triIndex + 3] = vertIndex + 1;
				triangles[triIndex + 4] = vertIndex + 3;
				triangles[triIndex + 5] = vertIndex + 2;

				horizontalOffset += thisChar.m_width;

				totalChars++;
			}
		}
			
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uvs;
		mesh.name = "Generated Text Mesh";

		return mesh;
	}
	
	/// <summary>
	/// Returns null for a character the font lacks.
	/// </summary>
	public SpriteChar GetCharData(int c) {
		if (CharMap.ContainsKey(c)) {
			return CharMap[c];
		} else {
			return null;
		}
	}
}
