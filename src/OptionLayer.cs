// The layers that option values are set on; a higher layer overrides a lower one.
public enum OptionLayer
{
	Profile
}
