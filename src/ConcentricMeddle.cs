/*
 * A ring in a rotating-ring puzzle. Each accepted click advances this ring's State by one step,
 * advances every ring in m_meddlesWith the same way, and then asks the owning puzzle to check for
 * completion. Update eases the shown rotation toward State * 360 / m_numStates degrees at
 * m_rotationSpeed degrees per second. When the puzzle completes, it calls SmoothStepToGoal to ease
 * the ring onto its goal angle and set State to GoalState.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Activity/Concentric Meddle/Puzzle Piece")]
public class ConcentricMeddle : MonoBehaviour {
	public int m_numStates = 8;
	public int m_startState;
	public int m_goalState;
	public ConcentricMeddle[] m_meddlesWith;
	public float m_rotationSpeed = 360f;
	public AudioClip m_rotateSFX;
	public ConcentricMeddlePuzzle Owner { get; set; }
	public int State { get; set; }
	public int GoalState { get { return m_goalState; } }
	/// <summary>
	/// Wrapped to 0..m_numStates-1. The puzzle compares these offsets between rings, so all rings
	/// only need to be the same number of steps from goal, not at goal.
	/// </summary>
	public int GoalOffset
	{
					// Example with 8 states: State 1 and GoalState 3 give Repeat(-2, 8) = 6.
					get { return Mathfx.Repeat(State - GoalState, m_numStates); }
	}

	public Coroutine SmoothStepToGoal()
	{
					return StartCoroutine(SmoothStepToGoalCoroutine());
	}

	protected void Start()
	{
					State = m_startState;
					// Snaps to the start angle so the ring doesn't turn in from zero on the first
					// frame; for example, state 3 of 8 is 135 degrees.
					transform.localRotation = Quaternion.Euler(0f, 0f, State * 360f / m_numStates);
	}

	protected void Update()
	{
					transform.localRotation = Quaternion.RotateTowards(
						transform.localRotation,
						Quaternion.Euler(0f, 0f, State * 360f / m_numStates),
						Time.deltaTime * m_rotationSpeed);
		
					// Layer 2 is Unity's built-in Ignore Raycast layer. It is reapplied every
					// frame while the MetaState is Completed.
					if (GetComponent<MetaState>().State == (int)MetaState.States.Completed) {
									Layer.SetLayerRecursive(gameObject, 2);
					}
	}

	protected void OnInputDown()
	{
					if (GetComponent<MetaState>().State != (int)MetaState.States.InProgress) {
									return;
					}
		
					// Wraps the step, so with 8 states, state 7 advances to 0.
					State = Mathfx.Repeat(State + 1, m_numStates);
					if (m_rotateSFX != null) {
									AudioManager.PlaySFX(m_rotateSFX);
					}
		
					foreach (ConcentricMeddle piece in m_meddlesWith) {
									// Each linked ring wraps by its own m_numStates. The link runs
									// one way: the linked ring's own m_meddlesWith is not
									// followed.
									piece.State = Mathfx.Repeat(piece.State + 1, piece.m_numStates);
					}

					Owner.CheckCompleted();
	}

	protected IEnumerator SmoothStepToGoalCoroutine()
	{
					var startRotation = transform.localRotation;
					var endRotation = Quaternion.Euler(0f, 0f, GoalState * 360f / m_numStates);
					// Duration is the angle over the speed; for example, 90 degrees at 360 degrees
					// per second is 0.25 s.
					float duration = Quaternion.Angle(startRotation, endRotation) / m_rotationSpeed;
		
					// A zero duration skips the loop, which would otherwise divide by zero when
					// stepping t.
					if (duration != 0) {
									for (float t = 0; t < 1f; t += Time.deltaTime / duration) {
													transform.localRotation = Quaternion.Slerp(
															startRotation,
															endRotation,
															Mathf.SmoothStep(0f, 1f, t));
													yield return 0;
									}
					}
		
					// The loop stops once t reaches 1 without sampling 1 itself, so the final
					// angle and State are set exactly here.
					transform.localRotation = endRotation;
					State = GoalState;
	}
}
