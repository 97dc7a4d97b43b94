// Something that must start over when the current profile is started afresh.
public interface IProfileDependent
{
	void ProfileReset();
}
