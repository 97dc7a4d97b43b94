// A per-state flag of an IMetaStateControlled component (one for each state of its MetaState).
[System.Serializable]
public class LinkedBool
{
	public bool val;
}
