// Tests of action queues and child runs, the profile lock, skipping and the skippable lockout.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ActionTests
{
	// Needs the profile lock and plays for a second.
	class CriticalStep : Action
	{
		public override string ActionName { get { return "Critical"; } }
		/// <summary>
		/// Consumes is what the parent's LaunchActionAction is expected to pass on: the lock test
		/// asserts that the launch reports the same requirement as this child.
		/// </summary>
		public override ProfileLockRequirement LockRequirement { get { return ProfileLockRequirement.Consumes; } }
		protected override IEnumerator _StartAction(ActionProcessor processor) { yield return new WaitForSeconds(1f); }
	}

	static Sprite NewSprite(string name)
	{
		return new GameObject(name, typeof(Sprite)).GetComponent<Sprite>();
	}

	static GameObject Queue(string name)
	{
		return new GameObject(name, typeof(ActionQueue));
	}

	/// <summary>
	/// Each call adds one more action component to the queue's object. The tests read the sprite's
	/// UV to see when that action has run, with null meaning not yet.
	/// </summary>
	static void SetUv(GameObject queue, Sprite target, SpriteUV uv, float time, bool waits)
	{
		SetSpriteUVAction action = queue.AddComponent<SetSpriteUVAction>();
		action.m_target = target;
		action.m_uv = uv;
		action.m_time = time;
		action.m_waits = waits;
	}

	/// <summary>
	/// Returned so a test can read the launch's own lock requirement and error flag.
	/// </summary>
	static LaunchActionAction Launch(GameObject queue, GameObject launched, bool waits)
	{
		LaunchActionAction launch = queue.AddComponent<LaunchActionAction>();
		launch.m_actionQueueToLaunch = launched.GetComponent<ActionQueue>();
		launch.m_waits = waits;
		return launch;
	}

	static void Start(GameObject queue)
	{
		queue.GetComponent<ActionQueue>().StartActionQueue();
	}

	/// <summary>
	/// Counts every file under the persistent data folder and its subfolders, so any save the run
	/// writes makes it non-zero.
	/// </summary>
	static int SavedFiles()
	{
		return Directory.GetFiles(Application.persistentDataPath, "*", SearchOption.AllDirectories).Length;
	}

	[Fact]
	public void QueuePlaysItsActionsInTurnWaitingOnThoseThatWait()
	{
		Scene.New();
		Lightning lightning = NewSprite("Lightning").gameObject.AddComponent<Lightning>();
		lightning.m_thunderSFX = new AudioClip[0];
		Sprite sign = NewSprite("Sign");
		SpriteUV lit = Scene.Uv(10, 10);
		GameObject book = new GameObject("Book", typeof(Scrollbar));
		// The book starts inactive, and Book.Open stays false until the open action has run.
		book.active = false;
		Book bookScript = book.AddComponent<Book>();
		bookScript.m_scrollbar = book.GetComponent<Scrollbar>();
		bookScript.m_journalItems = book;
		bookScript.m_journalListLength = 0;
		// Only the newest of the two pages has a prefab. The last assert expects its clone as the
		// first object under the book (index 0 is the book's own transform), named with the
		// (Clone) suffix Unity gives instantiated copies.
		JournalPageData old = new JournalPageData(), newest = new JournalPageData();
		old.Age = 5;
		newest.m_prefab = new GameObject("Newest Page");
		bookScript.m_journalPageData = new JournalPageData[] { old, newest };
		bookScript.m_pageTurnSound = new AudioClip[0];
		Scene.Set(bookScript, "m_instance", bookScript);
		GameObject queue = Queue("Sequence");
		LightningControlAction storm = queue.AddComponent<LightningControlAction>();
		storm.m_lightning = lightning;
		storm.m_flashImmediate = true;
		SetUv(queue, sign, lit, 0.5f, true);
		queue.AddComponent<OpenBookAction>();
		Scene.Step();
		Start(queue);
		// The storm action's effects, auto flash off and the renderer on, are checked straight
		// after Start, before any step is taken.
		Assert.False(lightning.m_autoFlash);
		Assert.True(lightning.renderer.enabled);
		Scene.Step();
		// One step later the UV has been set, yet the book is still shut because the half-second
		// UV action waits; seven more steps let it finish and the book open.
		Assert.Same(lit, sign.GetSpriteUV());
		Assert.False(Book.Open);
		Scene.Step(7);
		Assert.True(Book.Open);
		Assert.Equal("Newest Page(Clone)", book.transform.GetComponentsInChildren<Transform>()[1].name);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void RunWaitsOnAnActionAndOnTheChildItLaunchesOnlyWhenTheyWait(bool waits)
	{
		Scene.New();
		Sprite second = NewSprite("Second"), last = NewSprite("Last");
		SpriteUV uv = Scene.Uv(10, 10);
		GameObject child = Queue("Child");
		SetUv(child, second, uv, 0.5f, true);
		GameObject parent = Queue("Parent");
		SetUv(parent, NewSprite("First"), uv, 0.5f, waits);
		Launch(parent, child, waits);
		SetUv(parent, last, uv, 0f, true);
		Start(parent);
		// With waits false, the first action, the launch and the last action all run at Start, and
		// the child's sprite is set at once. With waits true, each stage holds the next back, so
		// the last sprite is set only after both batches of seven steps.
		Assert.Equal(waits, second.GetSpriteUV() == null);
		Assert.Equal(waits, last.GetSpriteUV() == null);
		Scene.Step(7);
		Assert.Same(uv, second.GetSpriteUV());
		Assert.Equal(waits, last.GetSpriteUV() == null);
		Scene.Step(7);
		Assert.Same(uv, last.GetSpriteUV());
	}

	[Fact]
	public void ProfileLockPassesToTheChildThatNeedsItWhichSavesAndDropsItAndTheCheckFlagsALateLaunch()
	{
		Scene.New();
		GameObject child = Queue("Critical");
		child.AddComponent<CriticalStep>();
		GameObject parent = Queue("Parent");
		LaunchActionAction launch = Launch(parent, child, false);
		SetUv(parent, NewSprite("Slow"), Scene.Uv(10, 10), 2f, true);
		// The launch takes on the child's Consumes requirement. Checking it with an empty visited
		// set and no requirement in force reports Consumes without flagging an error.
		Assert.Equal(ProfileLockRequirement.Consumes, launch.LockRequirement);
		Assert.Equal(ProfileLockRequirement.Consumes, launch.CheckProfileLockRequirement(ProfileLockRequirement.None, new HashSet<ActionQueue>()));
		Assert.False(launch.ErrorDetected);
		Start(parent);
		Scene.Step(5);
		// Partway through the run, the child holds the lock and nothing has been saved yet.
		Assert.True(ProfileLock.Locked);
		Assert.Equal(0, SavedFiles());
		// The child drops the lock at 1 s; the parent plays on.
		Scene.Step(7);
		Assert.False(ProfileLock.Locked);
		Assert.NotEqual(0, SavedFiles());
		// Checking again as if Consumes were already in force sets ErrorDetected on the launch.
		launch.CheckProfileLockRequirement(ProfileLockRequirement.Consumes, new HashSet<ActionQueue>());
		Assert.True(launch.ErrorDetected);
		GameObject loop = Queue("Loop");
		// A queue that launches itself still gets an answer from RequiresProfileLock, false here,
		// instead of looping without end.
		Launch(loop, loop, true);
		Assert.False(loop.GetComponent<ActionQueue>().RequiresProfileLock);
	}

	[Theory]
	[InlineData(null, false, "Normal")]
	[InlineData(null, true, "Alternate")]
	[InlineData("Override", true, "Override")]
	public void ReturnFromCreditsClearsItsLockAndLoadsItsSceneThroughWhite(string overrideScene, bool altOn, string expected)
	{
		Scene.New();
		ReturnFromCreditsAction back = Queue("Credits End").AddComponent<ReturnFromCreditsAction>();
		back.m_normalScene = "Normal";
		back.m_altScene = "Alternate";
		back.m_altOption = ScriptableObject.CreateInstance<OptionBool>();
		back.m_altOption.m_default = altOn;
		// OverrideScene is static and Start clears it, so a set override counts for this one
		// return only. As the last row shows, it wins over the alt option.
		ReturnFromCreditsAction.OverrideScene = overrideScene;
		Start(back.gameObject);
		Assert.False(ProfileLock.Locked);
		Assert.Null(ReturnFromCreditsAction.OverrideScene);
		Scene.Step(2);
		Assert.True(FullscreenFader.Visible);
		// The fader's colour is read by field name; a green of 1 marks the fade as going to white.
		Assert.Equal(1f, Scene.Get<Color>(Scene.Get<object>(typeof(FullscreenFader), "s_instance"), "m_colour").g);
		Scene.Step(6);
		Assert.Equal(expected, Application.loadedLevelName);
		// Returning from the credits loads the chosen scene without writing any save.
		Assert.Equal(0, SavedFiles());
	}

	[Fact]
	public void SkipButtonShowsForASkippableRunAndPressingItSkipsTheRestAndHidesIt()
	{
		Scene.NewWithInput();
		GameObject button = Scene.Box("Skip", Vector3.zero, new Vector3(50, 50, 1));
		Renderer shown = button.AddComponent<MeshRenderer>();
		button.AddComponent<SkipButton>();
		Sprite sign = NewSprite("Sign");
		GameObject queue = Queue("Ending");
		// Only a skippable run shows the button: it is hidden after the first step and shown once
		// Start runs.
		queue.GetComponent<ActionQueue>().m_skippable = true;
		SetUv(queue, sign, Scene.Uv(10, 10), 5f, true);
		queue.AddComponent<ReturnFromCreditsAction>().m_normalScene = "Title";
		Scene.Step();
		Assert.False(shown.enabled);
		Start(queue);
		Assert.True(shown.enabled);
		Assert.True(ProfileLock.Locked);
		// The button's box sits at the origin, so this click lands on it.
		Scene.Click(Vector3.zero);
		Assert.False(shown.enabled);
		// The fade snaps to its end; the return clears the lock.
		Assert.Equal(1f, sign.GetComponent<MeshFilter>().sharedMesh.colors[0].a);
		Assert.False(ProfileLock.Locked);
	}
}
