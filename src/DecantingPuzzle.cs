/*
 * A puzzle that completes whenever one of its vessels reports reaching its goal quantity. Start
 * makes this the Owner of each vessel before the base Start runs. Update sets Active from
 * CanBeActive each frame before base.Update.
 */
using UnityEngine;

public class DecantingPuzzle : Puzzle
{
				[SerializeField]
				private DecantingVessel[] m_vessels;

				public override bool CanBeActive
				{
								get
								{
												return base.CanBeActive;
								}
				}

				public void NotifyComplete()
				{
								Debug.Log("Completed!");
								StartCoroutine(OnCompleted());
				}

				protected override void Start()
				{
								for (int i = 0; i < m_vessels.Length; i++) {
												m_vessels[i].Owner = this;
								}
								base.Start();
				}

				protected override void Update()
				{
								if (CanBeActive) {
												if (!Active) {
																Active = true;
												}
								} else {
												Active = false;
								}
								base.Update();
				}
}
