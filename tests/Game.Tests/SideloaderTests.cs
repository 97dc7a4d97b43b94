// Tests of the Sideloader downloading the game's bundles from SideloadSettings.RootURL.
using System.IO;
using UnityEngine;
using Xunit;

public class SideloaderTests
{
	// Reaches the Sideloader's statics, which outlive a scene.
	class SideloaderStatics : Sideloader
	{
		/// <summary>
		/// The statics outlive Scene.New. Without clearing them, a finished state, an init bundle
		/// or progress samples from one test would carry into the next.
		/// </summary>
		public static void Forget()
		{
			m_state = LoadingState.Disabled;
			m_gameInitBundle = null;
			m_bundleFileSizes = null;
			m_progress = 0;
			m_rateHistory.Clear();
			m_currentNormalizedProgress = 0;
			m_lastSampleTime = 0;
			m_estimatedTime = 0;
		}

		public static bool Complete
		{
			get { return m_state == LoadingState.Complete; }
		}
	}

	string m_folder;
	GameObject m_loader;

	// A scene with a Sideloader, the bundles "init", "hall" and "tower" set, and the given ones in
	// the bundle folder.
	void NewLoader(bool enabled, params string[] files)
	{
		Scene.New();
		SideloaderStatics.Forget();
		// The trailing separator lets RootURL plus a bundle name form a file path.
		m_folder = Path.Combine(Application.persistentDataPath, "bundles") + Path.DirectorySeparatorChar;
		Directory.CreateDirectory(m_folder);
		foreach (string file in files)
			File.WriteAllText(m_folder + file, "bundle");
		SideloadSettings.EnableSideloading = enabled;
		SideloadSettings.RootURL = "file://" + m_folder;
		SideloadSettings.GameInitBundleName = "init";
		SideloadSettings.SceneBundleNames = new string[] { "hall", "tower" };
		m_loader = new GameObject("Sideloader", typeof(Sideloader));
		Scene.Step();
		Sideloader.SideloadIfNecessary();
		Scene.Step();
	}

	bool Cached(string bundle)
	{
		// Checks the cache under the same URL, RootURL plus the name, that the bundle was loaded
		// from, at version 0.
		return Caching.IsVersionCached(SideloadSettings.RootURL + bundle, 0);
	}

	[Fact]
	public void DownloadsEveryBundleOnDownloadThenLoadsFromTheCacheWithoutAScreen()
	{
		NewLoader(true, "init", "hall", "tower");
		Assert.Equal(new string[] { "Button:" + Sideloader.kInitialButton, "Label:" + Sideloader.kInitialBody }, Engine.Controls);
		Engine.Press(0);
		Scene.Step(2);
		Assert.Equal("Label:" + Sideloader.kDownloadingBody, Engine.Controls[0]);
		Scene.Step(18);
		Assert.True(SideloaderStatics.Complete);
		Assert.Empty(Engine.Controls);
		Assert.True(Cached("init") && Cached("hall") && Cached("tower"));
		Assert.Equal("init", Sideloader.GameInitBundle.name);

		// A restart keeps the profile folder. Once the bundle files are deleted, only the cache
		// can supply the bundles, and no screen may appear in 20 steps.
		Scene.New(true);
		SideloaderStatics.Forget();
		Directory.Delete(m_folder, true);
		new GameObject("Sideloader", typeof(Sideloader));
		Scene.Step();
		Sideloader.SideloadIfNecessary();
		for (int i = 0; i < 20; i++)
		{
			Scene.Step();
			Assert.Empty(Engine.Controls);
		}
		Assert.True(SideloaderStatics.Complete);
		Assert.Equal("init", Sideloader.GameInitBundle.name);
	}

	[Fact]
	public void DisabledSideloadingDoesNothing()
	{
		NewLoader(false, "init", "hall", "tower");
		Scene.Step(12);
		Assert.Empty(Engine.Controls);
		Assert.False(Cached("init"));
	}

	[Fact]
	public void AMissingBundleShowsRetryWhichLoadsOnlyWhatIsLeft()
	{
		NewLoader(true, "init", "tower");
		Engine.Press(0);
		Scene.Step(12);
		Assert.Equal(new string[] { "Button:" + Sideloader.kErrorButton, "Label:" + Sideloader.kErrorBody }, Engine.Controls);
		// The init bundle loaded before the error is kept; after the retry it is still this same
		// object.
		AssetBundle init = Sideloader.GameInitBundle;

		File.WriteAllText(m_folder + "hall", "bundle");
		Engine.Press(0);
		Scene.Step(20);
		Assert.True(SideloaderStatics.Complete);
		Assert.Empty(Engine.Controls);
		Assert.Same(init, Sideloader.GameInitBundle);
		Assert.True(Cached("hall") && Cached("tower"));
	}

	[Fact]
	public void ProgressCountsFilesEquallyUntilEverySizeIsKnownThenWeighsThemByBytes()
	{
		NewLoader(true, "init", "hall", "tower");
		Engine.Press(0);
		Scene.Step();
		// The message gives the file index and then its size in bytes: init is 100 and hall 300,
		// while tower is still unknown.
		m_loader.SendMessage("FileSizeResponseHandler", "0 100");
		m_loader.SendMessage("FileSizeResponseHandler", "1 300");
		Scene.Step();
		// The init bundle a third done, with one size unknown: a third of one file of three.
		Assert.Equal("Label:" + (1f / 9f).ToString("P0"), Engine.Controls[1]);

		m_loader.SendMessage("FileSizeResponseHandler", "2 600");
		Scene.Step();
		// Two thirds of its 100 bytes, of 1000.
		Assert.Equal("Label:" + (66f / 1000f).ToString("P0"), Engine.Controls[1]);
	}
}
