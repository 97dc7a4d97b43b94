using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("GUI/Inventory/Item Parade")]
public class ItemParade : MonoBehaviour {
	public StateBool[] m_setToTrueWhenDone;//state variables to set to true when done
	public Vector2 m_maxItemSpriteSize;//the largest this item should be after zooming in
	public float m_spread = 200;//the x-axis distance between subsequent items
	public float m_itemVerticalPosition = -40;//the height when appearing
	public ItemParadePair[] m_items;//the items to display
	public string m_exitNode;//the node to return to when finished
	public float m_exitNodeDelay = 4;//the amount of time after collecting the final item before leaving the scene
	public Sprite m_itemPrefab;//the sprite that all items are based upon - allows tweaking individual item properties
	public GameObject[] m_children;//to disable at intro
	public SubtitledAudio m_subtitle;//played upon entering the page
	public AudioClip[] m_appearSFX;//played as each item appears
	protected int m_currentSFX;
	
	public const float m_initialAutoCollectDelay = 0.6f;//how long to wait after appearance animation before taking the items
	public const float m_perItemAutoCollectDelay = 0.5f;//if multiple items, how long to space out their being taken
	
	protected static ItemParade m_instance;
	public static bool ItemParadeExists { 
		get { return m_instance; }
	}
	
	//use to start this scene, after ensuring that there is such a scene
	public static void StartItemParade() {
		if (!m_instance) {
			Debug.LogError("Asked for Item Parade when there is none.");
			return;
		}
		// Children are switched back on here because Awake hides them until the parade begins.
		for (int i=0; i<m_instance.m_children.Length; i++) { m_instance.m_children[i].SetActiveRecursively(true); }
		m_instance.StartCoroutine(m_instance.Appear());
	}
	
	//called by ItemParadeItem after giving item or journal entry to provoke exit if all items gathered
	protected int m_itemsPickedUp = 0;
	protected float m_itemsFinishedTime;
	/// <summary>
	/// Exit timing starts only once the count reaches the number of items, so each ItemParadeItem
	/// must report exactly once.
	/// </summary>
	public static void PickedUpItem() {
		m_instance.m_itemsPickedUp ++;
		if (m_instance.m_itemsPickedUp >= m_instance.m_items.Length) { m_instance.m_itemsFinishedTime = Time.time; }
	}
	
	//waits until subtitle finished / final item collected to leave the page
	protected static IEnumerator LeaveSceneWhenReady() {
		// Leaves only when all items are taken, the exit delay has passed since the last one, and
		// no subtitle is still playing.
		while (
			m_instance.m_itemsPickedUp < m_instance.m_items.Length
			|| Time.time < m_instance.m_itemsFinishedTime + m_instance.m_exitNodeDelay
			|| Subtitles.IsPlaying
		) {
			yield return 0;
		}
		// Flags are set before the load so the next scene sees them already true.
		for (int i=0; i<m_instance.m_setToTrueWhenDone.Length; i++) { m_instance.m_setToTrueWhenDone[i].Value = true; }
		
		// Balances the SkippableLockout.Add made when Appear started.
		SkippableLockout.Subtract();
		SceneLoader.LoadSceneThroughBlack(m_instance.m_exitNode);
	}
	
	protected void Awake() {
		// The last ItemParade to wake becomes the one the static calls act on.
		m_instance = this;
		for (int i=0; i<m_children.Length; i++) { m_children[i].SetActiveRecursively(false); }
	}
	
	protected void Start() {
		// Inside a hidden object scene the parade waits for an explicit StartItemParade call.
		if (!HiddenObjectScene.InHiddenObjectScene()) { StartItemParade(); }
	}
	
	protected void OnDisable() {
		m_instance = null;
	}
	
	protected IEnumerator Appear() {
		SkippableLockout.Add();
		if (m_subtitle) { Subtitles.PlaySubtitle(m_subtitle); }
		float introStartTime = Time.time;
		animation.Play();
		yield return new WaitForSeconds(animation.clip.length);
		Sprite[] collectables = new Sprite[m_items.Length];

		for (int i=0; i<m_items.Length; i++) {
			//create sprite
			Vector3 itemPosition = new Vector3(((1-m_items.Length)/2f + i) * m_spread, m_itemVerticalPosition, -2200f);
			Sprite itemSprite = Instantiate(m_itemPrefab, itemPosition, Quaternion.identity) as Sprite;
			collectables[i] = itemSprite;
			
			//uv and scaling stuff
			itemSprite.SetSpriteUV(m_items[i].largeSprite);
			itemSprite.AlignToScreen();
			ItemParadeItem paradeItem = itemSprite.GetComponent<ItemParadeItem>();
			paradeItem.m_item = m_items[i].item;
			paradeItem.m_sprite = itemSprite;
			paradeItem.m_stateVariable = m_items[i].m_stateVariable;

			// The item ignores clicks during its appear animation and returns to Default once the
			// animation ends.
			itemSprite.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
			BoxCollider itemCollider = itemSprite.GetComponent<BoxCollider>();
			itemCollider.size = new Vector3(itemSprite.m_spriteUV.size.x, itemSprite.m_spriteUV.size.y, 0);
			// Ratio of the sprite size to the allowed maximum on whichever axis overflows more; a
			// 400x100 sprite with a 200x200 maximum gives 2, so it is scaled by half.
			float oversizeRatio = Mathf.Max(itemSprite.m_spriteUV.size.x / m_maxItemSpriteSize.x, itemSprite.m_spriteUV.size.y / m_maxItemSpriteSize.y);
			GameObject spriteScaler = null;
			if (oversizeRatio>1) {
				// The scaling goes on a temporary parent so the item's own scale is left for its
				// animation.
				spriteScaler = new GameObject(itemSprite.name + " Holder");
				spriteScaler.transform.position = itemSprite.transform.position;
				itemSprite.transform.parent = spriteScaler.transform;
				spriteScaler.transform.localScale = new Vector3(1/oversizeRatio, 1/oversizeRatio, 1);
			}
			
			itemSprite.animation.Play();
			// Appear sounds cycle through the array in order and wrap back to the first.
			if (m_appearSFX.Length > 0) { AudioManager.PlaySFX(m_appearSFX[m_currentSFX++ % m_appearSFX.Length]); }
			while (itemSprite.animation.isPlaying) { yield return 0; } //wait for appear animation to complete, there's probably a neater way to do this
			if (spriteScaler) {
				// The item is unparented before the holder is destroyed, because destroying the
				// holder would take the item with it.
				itemSprite.transform.parent = null;
				Destroy(spriteScaler);
			}
			itemSprite.gameObject.layer = LayerMask.NameToLayer("Default");
		}
		
		float introEndTime = Time.time;
		if (m_subtitle) {
       		// Stretches the wait so that the collection and exit delay end around when the
       		// subtitle does, but never waits less than the initial delay.
       		yield return new WaitForSeconds(Mathf.Max(m_initialAutoCollectDelay, m_subtitle.Duration() - (introEndTime - introStartTime) - m_initialAutoCollectDelay - m_perItemAutoCollectDelay * m_items.Length - m_exitNodeDelay));
		} else {
       		yield return new WaitForSeconds(m_initialAutoCollectDelay);
		}
        for (int i=0; i<collectables.Length; i++) { 
        	collectables[i].GetComponent<ItemParadeItem>().Collect();
        	yield return new WaitForSeconds(m_perItemAutoCollectDelay);
        }

        StartCoroutine(LeaveSceneWhenReady());
		
	}
}

//holds an item to give or object to provide a journal entry for
[Serializable]
public class ItemParadePair {
	public InventoryItem item;
	public SpriteUV largeSprite;
	public StateBool m_stateVariable;
	public bool m_takeToScroll;
}
