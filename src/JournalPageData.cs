/*
 * Serializable journal entry holding a name, page prefab, unlock flag and an age counter.
 */
using UnityEngine;

[System.Serializable]
public class JournalPageData
{
    public string m_name;
    public GameObject m_prefab;
    public StateBool m_var;

    public int Age
    {
        get;
        set;
    }
}
