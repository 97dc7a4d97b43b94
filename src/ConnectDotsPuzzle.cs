/*
 * A connect-the-dots puzzle. Only the dot at index NextDot is switched on; clicking it advances
 * NextDot, draws an animated line from the previous dot, and completes the puzzle after the last
 * dot. OnMetaStateChange resets to dot 0 and shows the hint when the controller is InProgress and
 * the object is on an input layer; otherwise it switches every dot off. The hint moves to dot 1
 * after the first click and to dot 2 with a fade after the second. Lines are kept so they can be
 * destroyed after completion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Activity/Connect the Dots/Puzzle")]
public class ConnectDotsPuzzle : Puzzle, IMetaStateControlled
{
				public ConnectDotsDot[] m_dots;
				public float m_connectSpeed;
				public float m_hideLinesAfterSeconds = -1f;
				public Material m_lineMaterial;
				public float m_lineWidth;
				public float m_tileWidth;
				public ConnectDotsHelper m_helper;
				public AudioClip m_drawingSFX;

				protected List<LineRenderer> m_lineRenderers = new List<LineRenderer>();
				protected int m_nextDot;
				protected MetaState m_controller;

				public override bool CanBeActive
				{
								get { return Layer.IsInputLayer(gameObject) && Controller.State == (int)MetaState.States.InProgress; }
				}

				public MetaState Controller
				{
								get
								{
												// Read as (not playing and in editor) or no cached
												// controller. In the editor outside play mode the
												// lookup repeats on every access; in play the first
												// successful lookup is cached.
												if (!Application.isPlaying && Application.isEditor || !m_controller) {
																m_controller = MetaState.FindController(transform);
												}
												return m_controller;
								}
								set
								{
												m_controller = value;
								}
				}

				protected int NextDot
				{
								get { return m_nextDot; }
								set
								{
												m_nextDot = value;

												// Exactly one dot is switched on. A value past the
												// last index switches all of them off; for example,
												// with 5 dots NextDot 5 lights none.
												for (int i = 0; i < m_dots.Length; i++) {
																m_dots[i].On = (i == value);
												}
								}
				}

				public void OnMetaStateChange()
				{
								Active = CanBeActive;
								if (Active) {
												NextDot = 0;
												m_helper.Enable(m_dots[NextDot]);
								} else {
												for (int i = 0; i < m_dots.Length; i++) {
																m_dots[i].On = false;
												}
												m_helper.Disable();
								}
				}

				public void SyncToMetaState()
				{
				}

				protected void Awake()
				{
								foreach (ConnectDotsDot d in m_dots) {
												d.Owner = this;
								}
				}

				public void ConnectTo(ConnectDotsDot dot)
				{
								StartCoroutine(ConnectToCoroutine());
				}

				protected IEnumerator ConnectToCoroutine()
				{
								int fromDot = NextDot - 1;
								int toDot = NextDot;
								NextDot = NextDot + 1;

								// After the first click NextDot is 1 and the hint heads to dot 1.
								// After the second click it heads to dot 2 and starts fading,
								// which means the fade runs while it is still moving.
								if (NextDot == 1) {
												m_helper.MoveTo(m_dots[NextDot]);
								}
								else if (NextDot == 2) {
												m_helper.MoveTo(m_dots[NextDot]);
												m_helper.Fade();
								}

								if (toDot > 0) {
												AudioManager.PlaySFX(m_drawingSFX);

												GameObject lineGO = new GameObject("LineRenderer");
												lineGO.transform.parent = transform;
												LineRenderer lr = lineGO.AddComponent<LineRenderer>();

												m_lineRenderers.Add(lr);

												lr.material = m_lineMaterial;
												lr.SetWidth(m_lineWidth, m_lineWidth);
												lr.SetVertexCount(2);
												Vector3 startPoint = m_dots[fromDot].transform.position;
												lr.SetPosition(0, startPoint);
												// Draw time is distance over speed; for example, 3
												// units at 6 units per second takes 0.5 s.
												float connectTime = (startPoint - m_dots[toDot].transform.position).magnitude / m_connectSpeed;

												for (float t = 0f; t < connectTime; t += Time.deltaTime) {
																Vector3 endPoint = Vector3.Lerp(startPoint, m_dots[toDot].transform.position, t / connectTime);
																lr.SetPosition(1, endPoint);
																// Tiling follows the drawn length, so the texture
																// repeats once per m_tileWidth; a length of 2 with a
																// tile width of 0.5 repeats it 4 times.
																lr.material.mainTextureScale = new Vector2((startPoint - endPoint).magnitude / m_tileWidth, 1f);
																yield return 0;
												}
												// The loop can end before t reaches connectTime, so
												// the line end is snapped onto the target dot here.
												lr.SetPosition(1, m_dots[toDot].transform.position);
								}
		
								if (toDot + 1 >= m_dots.Length) {
												StartCoroutine(OnCompleted());
								}
				}

				protected override IEnumerator OnCompleted()
				{
								SkippableLockout.Add();
								yield return CompletionFanfare.Go();
				Active = false;
				// A negative value keeps the lines. Hiding runs in its own coroutine, so the
				// lockout is released without waiting for it.
				if (m_hideLinesAfterSeconds >= 0f) {
												StartCoroutine(HideLinesAfterSeconds(m_hideLinesAfterSeconds));
								}
								SkippableLockout.Subtract();
								if (m_actionQueueOnCompleted) {
												m_actionQueueOnCompleted.StartActionQueue();
								}
				}

				protected IEnumerator HideLinesAfterSeconds(float seconds)
				{
								yield return new WaitForSeconds(seconds);
								foreach (LineRenderer lr in m_lineRenderers) {
												Destroy(lr.gameObject);
								}
				}
}
