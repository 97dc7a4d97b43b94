// Localised text lookup. Keys are the English text, and no other language is loaded here, so the
// text for a key is the key itself.
public static class LocalText {
	public static string Get(string key) {
		return key;
	}
}
