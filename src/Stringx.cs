// String helpers.
public static class Stringx {
	/// <summary>
	/// Turns the escapes \n and \t, written as two characters, into a line break and a tab.
	/// </summary>
	public static string InterpretEscapeStrings(string s) {
		return s.Replace("\\n", "\n").Replace("\\t", "\t");
	}
}
