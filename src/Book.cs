using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton journal book. The first instance to wake is the one every static member acts on, and
/// the open flag is static, so it is shared across scenes.
/// </summary>
[AddComponentMenu("")]
public class Book : MonoBehaviour, IStateListener, IProfileData
{
    
    /// <summary>
    /// The key displayed if the journal entry is not discovered yet.
    /// </summary>
    public const string kUnknownJournalKey = "???";
    
    /// <summary>
    /// Journal size style to display journal entries in
    /// </summary>
    public string m_journalListStyle = "label";

    /// <summary>
    /// The number of items to display in the book at once
    /// </summary>
    public int m_journalListLength = 18;

    /// <summary>
    /// Sounds played when opening the book
    /// </summary>
    public AudioClip m_bookOpenSound;

    /// <summary>
    /// Sounds played when closing the book
    /// </summary>
    public AudioClip m_bookCloseSound;

    /// <summary>
    /// Sounds played when loading a new page
    /// </summary>
    public AudioClip[] m_pageTurnSound;

    /// <summary>
    /// The game object to link journal entry loaded items to
    /// Should be child of this
    /// </summary>
    public GameObject m_journalItems;

    /// <summary>
    /// The skin used by the book
    /// </summary>
    public GUISkin m_guiSkin;

    /// <summary>
    /// The journal rectangle.  Discovered journal entries are listed in this
    /// </summary>
    public Rect m_journalListRect;

    /// <summary>
    /// The data for each journal page
    /// </summary>
    public JournalPageData[] m_journalPageData;

    public Sprite[] m_checkboxes;

    public Scrollbar m_scrollbar;
    
    protected float m_journalScrollOffset;
    
    protected bool m_animationDirection;
    
    protected bool m_animating;
    
    private static bool m_bookVisibility;
    private static Book m_instance;
    private static GameObject m_currentPageObject;

    /// <summary>
    /// Gets or sets a value indicating whether the book will open or close over time
    /// </summary>
    /// <value>
    /// <c>true</c> if open; otherwise, <c>false</c>.
    /// </value>
    public static bool Open
    {
        get
        {
            return m_bookVisibility;    
        }
        // Setting the current value again does nothing, so no sound plays and no animation
        // restarts. The warning does not return, so a null instance still fails on the next line.
        set
        {
            if (m_instance == null)
                Debug.LogWarning("Trying to open/close book, but there's no instance yet.");

            if (value && !m_bookVisibility)
            {
                AudioManager.PlaySFX(m_instance.m_bookOpenSound);
                ShowBook();
            }

            if (!value && m_bookVisibility)
            {
                AudioManager.PlaySFX(m_instance.m_bookCloseSound);
                HideBook();
            }
        }
    }

    /// <summary>
    /// Gets the instance transform.
    /// </summary>
    /// <value>
    /// The instance transform.
    /// </value>
    public static Transform InstanceTransform
    {
        get
        {
            return m_instance.transform;
        }
    }

    /// <summary>
    /// Destroy current state and hide
    /// </summary>
    public static void ResetAndHide()
    {
        if (m_instance != null)
        {
            m_instance.LoadJournalPage(null);
            m_instance.m_journalScrollOffset = 0;
            HideBook();
        }
    }

    /// <summary>
    /// Opens the discovered entry with the lowest Age, meaning the one found most recently. Entries
    /// with no variable count as discovered. If nothing qualifies, no page is loaded.
    /// </summary>
    public static void ShowMostRecentJournalEntry()
    {
        JournalPageData freshestEntry = null;
        for (int i = 0; i < m_instance.m_journalPageData.Length; i++)
        {
            JournalPageData entry = m_instance.m_journalPageData[i];
            if (!entry.m_var || entry.m_var.Value)
            {
                if (freshestEntry == null || entry.Age < freshestEntry.Age)
                {
                    freshestEntry = entry;
                }
            }
        }

        if (freshestEntry != null)
        {
            m_instance.LoadJournalPage(freshestEntry);
        }
    }

    /// <summary>
    /// Gets the name of the file the state gets saved to.
    /// </summary>
    /// <value>
    /// The name of the file.
    /// </value>
    public string FileName 
    {
        get 
        { 
            return "journal";
        }
    }
    /// <summary>
    /// The flag is cleared even when the object is inactive. In that case the fade is skipped,
    /// because a coroutine cannot start on an inactive object.
    /// </summary>
    private static void HideBook()
    {
        m_bookVisibility = false;

        if(m_instance.gameObject.active)
            m_instance.StartCoroutine(m_instance.ShowBookCoroutine(false));
    }

    private static void ShowBook()
    {
        m_bookVisibility = true;

        // The whole root must be active before the coroutine starts. Otherwise StartCoroutine
        // fails on an inactive object.
        m_instance.transform.root.gameObject.SetActiveRecursively(true);
        m_instance.StartCoroutine(m_instance.ShowBookCoroutine(true));
    }

    /// <summary>
    /// Called on state change, rebuild
    /// </summary>	
    public void OnStateChange()
    {
        // Every state change ages each discovered entry by one, and undiscovered entries reset to
        // -1. An entry discovered by this change lands at 0, so Age counts the state changes since
        // discovery.
        foreach (var jpd in m_journalPageData)
        {
            if (!jpd.m_var || jpd.m_var.Value) jpd.Age++;
            else jpd.Age = -1;
        }
    }

    /// <summary>
    /// Saves to strings.
    /// </summary>
    /// <returns>
    /// An <see cref="string[]"/> of the states, in the order they were loaded
    /// </returns>
    public string[] SaveToStrings()
    {
        // One string per entry, in the order of m_journalPageData. LoadFromStrings depends on that
        // same order.
        string[] ages = new string[m_journalPageData.Length];
        for (int i = 0; i < m_journalPageData.Length; i++)
        {
            ages[i] = m_journalPageData[i].Age.ToString();
        }

        return ages;
    }

    /// <summary>
    /// Loads from strings.
    /// </summary>
    /// <param name='strings'>
    /// Loads from string of values in their order
    /// </param>
    public void LoadFromStrings(string[] strings)
    {
        // Any open page is cleared first so that it does not outlive the loaded profile.
        ResetAndHide();

        // Strings beyond the entry count would throw, and so would a value that is not an integer.
        // Entries with no string keep their current Age.
        for (int i = 0; i < strings.Length; i++)
        {
            m_journalPageData[i].Age = int.Parse(strings[i]);
        }
    }

    protected void Awake()
    {
        if (m_instance != null)
            Debug.LogWarning("Multiple instances of Book singleton.");
        else
            m_instance = this;

        // Registration and cleanup also run on duplicate instances, not only on the singleton.
        UserProfile.RegisterData(this);
        SystemGUI.OnExitToTitleCleanup += ResetAndHide;
    }

    private void Start()
    {
        foreach (var jpd in m_journalPageData)
        {
            if (jpd.m_var != null)
            {
                StateManager.Subscribe(jpd.m_var, this);
            }
        }

		// Runs once at start to seed the ages. As a side effect, entries that are already
		// discovered begin at 1 instead of 0.
		OnStateChange();
    }

    /// <summary>
    /// Passing null only clears the current page. The transform is reset to identity while the page
    /// is instantiated and reparented, then restored, so the page is created with the book's
    /// transform reset to identity.
    /// </summary>
    protected void LoadJournalPage(JournalPageData jp)
    {
        if (m_currentPageObject)
            Destroy(m_currentPageObject);

        Vector3 prevScale = this.transform.localScale;
        Vector3 prevPos = this.transform.localPosition;

        this.transform.localPosition = Vector3.zero;
        this.transform.localScale = Vector3.one;

        if (jp != null)
        {
            m_currentPageObject = (GameObject)Instantiate(jp.m_prefab, Vector3.zero, Quaternion.identity);
            m_currentPageObject.transform.parent = m_journalItems.transform;

            AudioManager.PlaySFX(m_pageTurnSound);
        }

        this.transform.localPosition = prevPos;
        this.transform.localScale = prevScale;
    }

    protected void Update()
    {
        // The offset ranges from 0 to the number of entries that do not fit. For example, 25
        // entries with 18 visible and the scrollbar at 0.5 give an offset of 3.5, which floors to
        // 3.
        m_journalScrollOffset = Mathf.Max(0, m_journalPageData.Length - m_journalListLength) * m_scrollbar.Value;
    }

    // Called by Unity
    protected void OnGUI()
    {
        this.useGUILayout = false; // Disable automatic GUI layout. Otherwise an empty GUILayout.Window is created and causes ugly exceptions.
        GUI.skin = m_guiSkin;
        GUI.matrix = SystemGUI.LocalAdjustedMatrix(transform);

        GUI.BeginGroup(SystemGUI.GroupRect(transform));

        int scrollOffset = Mathf.FloorToInt(m_journalScrollOffset);

        for (int i = 0; i < m_journalListLength; i++)
        {
            // m_checkboxes needs at least m_journalListLength sprites, one per visible row. Rows
            // past the end of the list hide their checkbox.
            if (i + scrollOffset < m_journalPageData.Length)
            {
                JournalPageData jp = m_journalPageData[i + scrollOffset];
                
                Rect rect = SystemGUI.AdjustedRect(transform, new Rect(m_journalListRect.x, m_journalListRect.y + m_journalListRect.height * i,
                                                                       m_journalListRect.width, m_journalListRect.height));

                if (jp.m_var == null || jp.m_var.Value)
                {
                    // Clicks are ignored while the system GUI is open.
                    if (GUI.Button(rect, LocalText.Get(jp.m_name), m_journalListStyle) && !SystemGUI.IsOpen)
                    {
                        LoadJournalPage(jp);
                    }
                    m_checkboxes[i].renderer.enabled = true;
                }
                else
                {
                    GUI.Label(rect, LocalText.Get(kUnknownJournalKey), m_journalListStyle);
                    m_checkboxes[i].renderer.enabled = false;
                }
            }
            else
            {
                m_checkboxes[i].renderer.enabled = false;
            }

        }

        GUI.EndGroup();
    }

    /// <summary>
    /// If a call arrives mid-animation, it only flips the direction of the running loop. The
    /// running loop reads m_animationDirection every frame.
    /// </summary>
    protected IEnumerator ShowBookCoroutine(bool open)
    {
        if (m_animating)
        {
            m_animationDirection = open;
            yield break;
        }
        m_animating = true;
        m_animationDirection = open;

        // cache the renderers and their starting colors since they all fade together
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        Color[] colours = new Color[renderers.Length];
        for (int i = 0; i < colours.Length; i++)
        {
            // The original colours are cached so each fade ends on the true colour. The closing
            // path restores them before the root is deactivated.
            colours[i] = renderers[i].material.color;
        }

        Vector3 startPos = new Vector3(0f, -64f, transform.position.z);
        Vector3 endPos = new Vector3(0f, 0f, transform.position.z);
        Vector3 startScale = new Vector3(.86f, .97f, 1f);
        Vector3 endScale = Vector3.one;
        Color startColor = Color.white * 0.2f;

        // The speed of 3.8 per second gives a duration of about 0.26 s. The closing path exits on
        // its first iteration, so closing is instant, not animated.
        for (float u = open ? 0 : 1; open ? u < 1f : u > 0; u += Time.deltaTime * 3.8f * (m_animationDirection ? 1 : -1))
        {
            if (!m_animationDirection)
            {
                for (int i = 0; i < renderers.Length; i++)
                {
                    renderers[i].material.color = colours[i];
                }
                m_animating = false;
                m_instance.transform.root.gameObject.SetActiveRecursively(false);
                yield break;
            }

            float cerpU = Mathfx.Cerp01(0f, 1f, u);

            transform.localScale = Vector3.Lerp(startScale, endScale, cerpU);
            transform.position = Vector3.Lerp(startPos, endPos, cerpU);
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i] != null)
                {
                    renderers[i].material.color = Color.Lerp(startColor, colours[i], cerpU);
                }
            }
            yield return 0;
        }
        transform.localScale = m_animationDirection ? endScale : startScale;
        transform.position = m_animationDirection ? endPos : startPos;
        for (int i = 0; i < renderers.Length; i++)
        {
            if (renderers[i] != null)
            {
                renderers[i].material.color = colours[i];
            }
        }
        if (!m_animationDirection)
        {
            m_instance.transform.root.gameObject.SetActiveRecursively(false);
        }

        m_animating = false;
    }
}
