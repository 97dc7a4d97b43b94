// The help button: pressing it asks the active puzzle for its help when it has some.
using UnityEngine;

[AddComponentMenu("GUI/Puzzle Help")]
public class PuzzleHelp : MonoBehaviour
{
	public static PuzzleBase RegisteredPuzzle { get; set; }

	protected void OnInputUp()
	{
		if (RegisteredPuzzle && RegisteredPuzzle.HelpAvailable)
			RegisteredPuzzle.OnHelpRequest();
	}
}
