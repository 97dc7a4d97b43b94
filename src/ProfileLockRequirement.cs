// Whether an action takes the profile lock away from the run (it saves and drops it, or hands it on).

/// \ingroup Actions
public enum ProfileLockRequirement
{
	None,
	Consumes
}
