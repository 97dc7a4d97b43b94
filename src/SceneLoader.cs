// Loads a scene behind a fade: fades out to black or white, loads the scene, fades back in.
using System.Collections;
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
	/// <summary>
	/// Seconds of each fade.
	/// </summary>
	public const float kFadeTime = 0.5f;

	/// <summary>
	/// Made on first use and kept across scene loads, so that the fade in runs after the load.
	/// </summary>
	protected static SceneLoader s_instance;

	/// <summary>
	/// Returns the time until the scene loads.
	/// </summary>
	public static float LoadSceneThroughBlack(string sceneName)
	{
		return LoadSceneThrough(Color.black, sceneName);
	}

	public static float LoadSceneThroughWhite(string sceneName)
	{
		return LoadSceneThrough(Color.white, sceneName);
	}

	protected static float LoadSceneThrough(Color colour, string sceneName)
	{
		if (!s_instance)
		{
			GameObject loader = new GameObject("Scene Loader");
			DontDestroyOnLoad(loader);
			s_instance = loader.AddComponent<SceneLoader>();
		}
		s_instance.StartCoroutine(s_instance.Load(colour, sceneName));
		return kFadeTime;
	}

	protected IEnumerator Load(Color colour, string sceneName)
	{
		yield return FullscreenFader.FadeOut(colour, kFadeTime);
		Application.LoadLevel(sceneName);
		yield return FullscreenFader.FadeIn(kFadeTime);
	}
}
