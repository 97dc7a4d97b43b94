/*
 * Turns the renderer off after the base update whenever subtitles play.
 */
using UnityEngine;

public class HideDuringSubtitles : GameGUIItem
{
    protected override void Update()
    {
        base.Update();

        if (Subtitles.IsPlaying)
            renderer.enabled = false;
    }
}
