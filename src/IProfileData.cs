// Data saved with the user profile in a file of its own, a string a line.
public interface IProfileData
{
	string FileName { get; }

	string[] SaveToStrings();

	void LoadFromStrings(string[] strings);
}
