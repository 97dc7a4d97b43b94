// Stand-in for the Unity engine (not rebuilt here): asset bundles, their download (WWW) and the
// cache. A "download" reads a local file over a few frames and keeps a copy in the cache folder
// under Application.persistentDataPath; a cached URL and version loads that copy instead.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
	}

	public class WWW
	{
		// Frames a load takes.
		private const int kFrames = 3;

		private static List<WWW> s_pending = new List<WWW>();

		private string m_url;
		private int m_version;
		private int m_frames;
		private bool m_isDone;
		private string m_error;
		private AssetBundle m_assetBundle;

		private WWW(string url, int version) {
			m_url = url;
			m_version = version;
		}

		// Loads the bundle in the file that a file:// URL or a plain path names, or its cached copy.
		public static WWW LoadFromCacheOrDownload(string url, int version) {
			WWW www = new WWW(url, version);
			s_pending.Add(www);
			return www;
		}

		public bool isDone {
			get { return m_isDone; }
		}

		// Null unless the load failed.
		public string error {
			get { return m_error; }
		}

		public float progress {
			get { return (float)m_frames / kFrames; }
		}

		public AssetBundle assetBundle {
			get { return m_assetBundle; }
		}

		// Ends a pending load and lets go of what the request holds.
		public void Dispose() {
			s_pending.Remove(this);
			m_assetBundle = null;
		}

		// Called at the start of each frame: each pending load moves on a frame, and one that has
		// had its frames reads its file.
		internal static void EngineAdvanceAll() {
			for (int i = s_pending.Count - 1; i >= 0; i--) {
				WWW www = s_pending[i];
				www.m_frames++;
				if (www.m_frames >= kFrames) {
					s_pending.RemoveAt(i);
					www.Finish();
				}
			}
		}

		private void Finish() {
			string path = m_url.StartsWith("file://") ? m_url.Substring("file://".Length) : m_url;
			string cached = Caching.EnginePath(m_url, m_version);
			if (!System.IO.File.Exists(cached) && System.IO.File.Exists(path)) {
				System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(cached));
				System.IO.File.Copy(path, cached);
			}
			if (System.IO.File.Exists(cached)) {
				m_assetBundle = new AssetBundle();
				m_assetBundle.name = System.IO.Path.GetFileName(path);
			} else {
				m_error = "Couldn't open file " + path;
			}
			m_isDone = true;
		}
	}

	// The cache is a folder of the bundles' copies, one file for each URL and version.
	public static class Caching
	{
		public static bool IsVersionCached(string url, int version) {
			return System.IO.File.Exists(EnginePath(url, version));
		}

		internal static string EnginePath(string url, int version) {
			return System.IO.Path.Combine(System.IO.Path.Combine(Application.persistentDataPath, "Cache"), version + " " + System.Uri.EscapeDataString(url));
		}
	}
}
