// What pressing the hint button does now: show a hint, skip the puzzle, or nothing while the skip charges.
public enum HintMode
{
	HINT,
	SKIP,
	CANTSKIP
}
