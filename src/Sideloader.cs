/*
 * Loads the game-init asset bundle and every scene bundle named in SideloadSettings, from the
 * cache or the network, and keeps them in static fields that GameInitBundle exposes.
 * SideloadIfNecessary runs a coroutine on the instance registered in Awake: if everything is
 * cached it loads at once, otherwise it sets the Initial state and waits while OnGUI shows a
 * prompt whose button starts the download. A static LoadingState drives both loading and the GUI,
 * and the waiting coroutine ends only once that state reaches Complete. Download progress is
 * weighted by per-file byte sizes when all are known, otherwise by file count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Android/Sideloader")]
public class Sideloader : MonoBehaviour {
	[Localizable]
	public const string kInitialBody = "This game requires a one-time download from the Internet. " +
		"Please make sure you have an active WiFi connection before proceeding.";
	[Localizable]
	public const string kInitialButton = "Download";
	[Localizable]
	public const string kDownloadingBody = "Downloading ...";
	[Localizable]
	public const string kErrorBody = "A problem occurred while downloading game files. " +
		"Please make sure you have an active WiFi connection and sufficent free space, then try again.";
	[Localizable]
	public const string kErrorButton = "Retry";

	protected enum LoadingState {
		Disabled,
		Initial,
		Downloading,
		Complete,
		Error
	}
	
	/// <summary>
	/// Set by Awake; the static coroutines are started on this instance because StartCoroutine
	/// needs a MonoBehaviour.
	/// </summary>
	protected static Sideloader m_instance = null;
	
	[SerializeField]
	protected GUISkin m_guiSkin;
	
	protected static AssetBundle m_gameInitBundle = null;
	/// <summary>
	/// One slot per entry of SideloadSettings.SceneBundleNames, in the same order; a filled slot is
	/// not fetched again on a retry.
	/// </summary>
	protected static AssetBundle[] m_bundles = null;
	/// <summary>
	/// -1 while the init bundle loads, then the scene bundle index; the progress code adds 1 to map
	/// it onto m_bundleFileSizes, where slot 0 is the init bundle.
	/// </summary>
	protected static int m_currentIndex;
	protected static float m_progress = 0;
	protected static LoadingState m_state = LoadingState.Disabled;
	[SerializeField]
	protected float m_displayWidth = 400;

	/// <summary>
	/// Holds up to the last 10 progress rates, as fractions of the whole download per second.
	/// </summary>
	protected static LinkedList<float> m_rateHistory = new LinkedList<float>();
	protected static float m_currentNormalizedProgress;
	protected static float m_lastSampleTime;
	/// <summary>
	/// One size per bundle, init bundle first; -1 means the size is unknown.
	/// </summary>
	protected static int[] m_bundleFileSizes;
	/// <summary>
	/// Seconds left, recomputed at most every 2 seconds by EstimateTimeRemaining.
	/// </summary>
	protected static float m_estimatedTime;

	public static AssetBundle GameInitBundle {
		get {
			if (!m_gameInitBundle) {
				Debug.LogError("Attempted to access GameInitBundle before it was loaded!");
			}
			return m_gameInitBundle;
		}
	}

	public static Coroutine SideloadIfNecessary() {
		if (!m_instance) {
			Debug.LogError("No Sideloader instance");
			return null;
		}

		return m_instance.StartCoroutine(SideloadIfNecessaryCoroutine());
	}

	protected static IEnumerator SideloadIfNecessaryCoroutine() {
		if (!SideloadSettings.EnableSideloading) {
			Debug.Log("Sideloading is disabled");
			yield break;
		}

		if (m_state == LoadingState.Complete) {
			Debug.Log("Sideloading already done");
			yield break;
		}

		if (m_instance.AllDataCached) {
			Debug.Log("Sideloading from cache");
			yield return m_instance.StartCoroutine(Sideload());

			// A failed cached load sets Error, and this loop keeps waiting while the Error
			// screen's retry button restarts Sideload.
			while (m_state != LoadingState.Complete) {
				yield return null;
			}
		} else {
			Debug.Log("Sideloading from internet");

			// Only shows the prompt; the download starts when InitialGUI's button runs Sideload.
			m_state = LoadingState.Initial;

			while (m_state != LoadingState.Complete) {
				yield return null;
			}
		}
	}

	protected bool AllDataCached {
		get {
			bool retval = true;
			
			retval &= IsCached(SideloadSettings.GameInitBundleName);
			
			for (int i = 0; i < SideloadSettings.SceneBundleNames.Length; ++i) {
				retval &= IsCached(SideloadSettings.SceneBundleNames[i]);
			}
			
			return retval;
		}
	}
	
	protected bool IsCached(string bundle) {
		return Caching.IsVersionCached(SideloadSettings.RootURL + bundle, 0);
	}
	
	protected void Awake() {
		if (m_instance) {
			Debug.LogError("There is already a sideloader instance!");
		}
		m_instance = this;
		// Sized here, so SideloadSettings must be readable by Awake time.
		m_bundles = new AssetBundle[SideloadSettings.SceneBundleNames.Length];
	}

	protected static IEnumerator Sideload() {
		// A fully cached load keeps the state Disabled, so OnGUI draws nothing while bundles load.
		bool allDataWasCached = m_instance.AllDataCached;
		m_currentIndex = -1;

		if (allDataWasCached) {
			m_state = LoadingState.Disabled;
		} else {
			m_state = LoadingState.Downloading;
			RequestBundleSizes();
		}
		
		string loadError = null;

		// Bundles held from an earlier attempt are skipped, so a retry resumes after the last
		// success.
		if (m_gameInitBundle == null) {
			yield return m_instance.StartCoroutine(GetBundle(SideloadSettings.GameInitBundleName, (bundle, error) => {m_gameInitBundle = bundle; loadError = error;}));
		}
		if (loadError != null) {
			m_state = LoadingState.Error;
			yield break;
		}

		m_currentIndex = 0;

		while (m_currentIndex < SideloadSettings.SceneBundleNames.Length) {
			if (m_bundles[m_currentIndex] == null) {
				// The lambda reads m_currentIndex when called; GetBundle calls it before
				// finishing, while the index is unchanged, so it fills the current slot.
				yield return m_instance.StartCoroutine(GetBundle(SideloadSettings.SceneBundleNames[m_currentIndex], (bundle, error) => {m_bundles[m_currentIndex] = bundle; loadError = error;}));

				if (loadError != null) {
					m_state = LoadingState.Error;
					yield break;
				}
			}

			++m_currentIndex;
		}

		m_state = LoadingState.Complete;
	}

	protected static IEnumerator GetBundle(string name, System.Action<AssetBundle,string> resultHandler) {
		var address = SideloadSettings.RootURL + name;	
		var www = WWW.LoadFromCacheOrDownload(address, 0);	

		// Ends on completion or on error, updating progress and the time estimate once per frame.
		while (!www.isDone && www.error == null) {
			m_progress = www.progress;
			EstimateTimeRemaining();
			yield return null;
		}
	    if (www.error != null) {
			Debug.LogError(www.error);
	    }

		// Sideload reads the error text, null on success, to choose between stopping in Error and
		// moving on.
		resultHandler(www.assetBundle, www.error);
		www.Dispose();
	}

	protected static void EstimateTimeRemaining() {
		// Samples every 2 seconds; e.g. progress going from 0.30 to 0.40 gives a rate of 0.05 per
		// second and, if that is the only sample, an estimate of (1 - 0.40) / 0.05 = 12 seconds.
		if (Time.time > m_lastSampleTime + 2) {
			m_lastSampleTime = Time.time;
			var previousProgress = m_currentNormalizedProgress;
			
			m_currentNormalizedProgress = NormalizedFileProgress(m_bundleFileSizes, m_currentIndex + 1, m_progress);
			
			var progressRate = (m_currentNormalizedProgress - previousProgress) / 2f;
			
			// Only positive rates are kept, so the average used as a divisor is above zero.
			if (progressRate > 0) {
				m_rateHistory.AddLast(progressRate);
			}
			if (m_rateHistory.Count > 10) {
				m_rateHistory.RemoveFirst();
			}
			
			if (m_rateHistory.Count > 0) {
				float averageRate = 0;
				
				foreach (float rate in m_rateHistory) {
					averageRate += rate;
				}
				
				averageRate /= m_rateHistory.Count;
				
				m_estimatedTime = (1 - m_currentNormalizedProgress) / averageRate;
			}
		}
	}
	
	protected void OnGUI () {
		// Complete has no case in the switch either, so it also draws nothing.
		if (m_state == LoadingState.Disabled) {
			return;
		}

		GUI.skin = m_instance.m_guiSkin;
		GUI.matrix = SystemGUI.AdjustedMatrix;

		switch (m_state) {
		case LoadingState.Initial:
			InitialGUI();
			break;
		case LoadingState.Downloading:
			DownloadingGUI();
			break;
		case LoadingState.Error:
			ErrorGUI();
			break;
		}
    }
    
    protected void InitialGUI() {
		SystemGUI.StartFlexibleCenteredBox(m_displayWidth);
		
		if (GUILayout.Button(LocalText.Get(kInitialButton))) {
			m_instance.StartCoroutine(Sideload());
		}
		
		GUILayout.Label(LocalText.Get(kInitialBody));
		
		SystemGUI.EndFlexibleCenteredBox();
    }
    
    protected void DownloadingGUI() {
		SystemGUI.StartFlexibleCenteredBox(m_displayWidth);
		
		GUILayout.Label(LocalText.Get(kDownloadingBody));
		
		var displayProgress = NormalizedFileProgress(m_bundleFileSizes, m_currentIndex + 1, m_progress);
		if (displayProgress >= 0) {
			GUILayout.Label(displayProgress.ToString("P0"));
		}
		
		// A 125-second estimate shows as "2:05"; otherwise an empty "00:00"-sized area is reserved
		// so the layout does not shift.
		if (m_estimatedTime > 0 && m_currentNormalizedProgress < 1) {
			var minutes = (int) (m_estimatedTime / 60);
			var seconds = (int) m_estimatedTime % 60;
			GUILayout.Label(minutes.ToString() + ":" + seconds.ToString("D2"));
		} else {
			GUILayoutUtility.GetRect(new GUIContent("00:00"), GUI.skin.GetStyle("label"));
		}
		
		SystemGUI.EndFlexibleCenteredBox();
    }
    
    protected void ErrorGUI() {
		SystemGUI.StartFlexibleCenteredBox(m_displayWidth);
		
		if (GUILayout.Button(LocalText.Get(kErrorButton))) {
			m_instance.StartCoroutine(Sideload());
		}
		
		GUILayout.Label(LocalText.Get(kErrorBody));
		
		SystemGUI.EndFlexibleCenteredBox();
    }

	protected static void RequestBundleSizes() {
		// The extra slot is the init bundle; every size starts unknown, which makes
		// NormalizedFileProgress count files until sizes arrive.
		m_bundleFileSizes = new int[SideloadSettings.SceneBundleNames.Length + 1];
		for (var i = 0; i < m_bundleFileSizes.Length; ++i) {
			m_bundleFileSizes[i] = -1;
		}
	}

	/// <summary>
	/// Expects "index size" separated by a space; e.g. "2 5000" records 5000 bytes for slot 2.
	/// </summary>
	protected void FileSizeResponseHandler(string response) {
		Debug.Log("Received file size response: " + response);
		var responseSplit = response.Split(' ');
		int index = int.Parse(responseSplit[0]);
		int size = int.Parse(responseSplit[1]);
		m_bundleFileSizes[index] = size;
	}

	/// <summary>
	/// Returns 1 when no sizes were requested, as on the cached path. With sizes {100, 300, 600},
	/// one file done and the current one half loaded, it gives (100 + 150) / 1000 = 0.25; if any
	/// size is still -1 it falls back to (1 + 0.5) / 3 = 0.5.
	/// </summary>
	protected static float NormalizedFileProgress(int[] fileSizes, int filesCompleted, float currentProgress) {
		if (fileSizes == null) {
			return 1;
		}

		int totalBytes = 0;
		int completedBytes = 0;
		
		for (var i = 0; i < fileSizes.Length; ++i) {
			if (fileSizes[i] < 0) {
				return (filesCompleted + currentProgress) / fileSizes.Length;
			}
			totalBytes += fileSizes[i];
			
			if (i < filesCompleted) {
				completedBytes += fileSizes[i];
			}
			
			if (i == filesCompleted) {
				completedBytes += (int) (fileSizes[i] * currentProgress);
			}
		}

		// All sizes zero counts as finished.
		if (totalBytes > 0) {
			return (float) completedBytes / totalBytes;
		} else {
			return 1;
		}
	}
}
