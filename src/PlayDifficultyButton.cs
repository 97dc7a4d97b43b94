/*
 * Replaces the inherited Play button drawing. A corrupted profile is only revalidated, an empty
 * saved location leads into the "difficulty" state, and any other location is loaded directly.
 */
using UnityEngine;

public class PlayDifficultyButton : PlayButton
{
    protected override void Button()
    {
        if(GUILayout.Button(LocalText.Get(kPlayButtonKey)))
        {
            if(ProfileManager.CurrentProfile.Corrupted)
                ProfileManager.EnsureProfilesValid();
            else
            {
                string sceneName = m_profileLocationVar.Value;
                // With no scene scheduled, the start scene is handed to DifficultyScreen so it can
                // begin once a difficulty is picked.
                if(sceneName == string.Empty)
                {
	                DifficultyScreen.StartScene = m_startScene;
					SystemGUI.SetStateStack("difficulty");
                }
                else
                {
                    SystemGUI.SetStateStack();
                    SceneLoader.LoadSceneThroughBlack(sceneName);
                }
            }
        }
    }
}
