/*
 * A jigsaw piece that can be revealed, dragged, joined to neighbours and locked at its goal.
 * Pieces form clusters through LockedTo. A piece locked to another is parented under that
 * cluster's root, the root gathers ClusterSize and the latest Timestamp, and a root locked to
 * itself sits at its goal. After a drag, CheckProximity joins this piece's cluster to a placed
 * neighbour when their relative position is close enough (FloatingAssembly), or snaps a cluster
 * root to its goal (AbsoluteAssembly). ParentPuzzle must be set before placement, goals or drags
 * are used.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Activity/Jigsaw/Puzzle Piece")]
public class JigsawPiece : MonoBehaviour
{
				public InventoryItem m_item;
				public StateInt m_itemConsumedCountVar;
				[SerializeField]
				protected Vector2 m_goalPoint;

				protected bool m_placed;
				protected bool m_locked;

				public JigsawPiece[] m_joinsWith = new JigsawPiece[0];
				/// <summary>
				/// Distance in world units, used both for error in the offset to a neighbour and
				/// for distance from the goal.
				/// </summary>
				protected float m_threshold = 24f;
				/// <summary>
				/// Starts at 1 to count the piece itself; LockTo adds it to the new root.
				/// </summary>
				protected int m_clusterSize = 1;

				public bool Placed
				{
								get { return m_placed; }
								set
								{
												m_placed = value;
												if (m_placed) {
																// Placing moves the piece to the puzzle's
																// loose-piece depth, restores its default layer and
																// renderers, and stamps the time before the puzzle
																// re-sorts. Unplacing moves it to the ignore layer
																// and hides it.
																transform.position = new Vector3(transform.position.x, transform.position.y, ParentPuzzle.m_loosePieceZ);
																Layer.SetLayerRecursive(gameObject, Layer.GetDefault(gameObject));
																foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
																				r.enabled = true;
																}
																Timestamp = Time.time;
																ParentPuzzle.SortPieces();
												}
												else {
																Layer.SetLayerRecursive(gameObject, Layer.GetIgnore(gameObject));
																foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
																				r.enabled = false;
																}
												}
								}
				}

				public bool AbsoluteInPlace
				{
								get
								{
												// True only when the cluster's root is locked to
												// itself, meaning the whole cluster is at its goal;
												// OnInputDown then ignores drags.
												return ClusterRoot.LockedTo == ClusterRoot;
								}
				}

				public JigsawPiece LockedTo { get; protected set; }
				public JigsawPuzzle ParentPuzzle { get; set; }
				public float Timestamp { get; set; }
				public bool FloatingAssembly { get; set; }
				public bool AbsoluteAssembly { get; set; }
				public int Index { get; set; }

				public JigsawPiece ClusterRoot
				{
								get
								{
												JigsawPiece root = this;
												// Follows LockedTo upward until it reaches a piece
												// locked to itself or to nothing; for example, C to
												// B to A, with A locked to itself, gives A. The
												// recursive call also reparents each piece on the
												// chain directly under the root.
												if (root.LockedTo != this && root.LockedTo != null) {
																root = root.LockedTo.ClusterRoot;
												}
												if (root != this && transform.parent != root.transform) {
																transform.parent = root.transform;
												}
												return root;
								}
				}

				public int ClusterSize
				{
								get
								{
												return m_clusterSize;
								}
								set
								{
												m_clusterSize = value;
								}
				}

				public Vector2 GoalPoint
				{
								get
								{
												if (ParentPuzzle.m_finalPieceParent != null) {
																Transform finalPieceParent = ParentPuzzle.m_finalPieceParent.transform;
																// The local goal is converted through the
																// final-piece parent's rotation and scale but not
																// its position; for example, with scale 2, goal (3,
																// 1) becomes (6, 2).
																return finalPieceParent.transform.TransformPoint(m_goalPoint) - finalPieceParent.position;
												}
												else {
																return m_goalPoint;
												}
								}
								protected set
								{
												m_goalPoint = value;
								}
				}

				public void OnInputDown(Vector2 position)
				{
								if (!AbsoluteInPlace) {
												ParentPuzzle.Drag(this, position);
								}
				}

				public void OnDragEnded()
				{
								CheckProximity();
								ParentPuzzle.SortPieces();
				}

				[ContextMenu("Anchor Goal Here")]
				public void SetGoalAtCurrent()
				{
								if (transform.parent == null) {
												m_goalPoint = new Vector2(transform.position.x, transform.position.y);
								}
								else {
												// Stores the parent-local position plus the parent's
												// world position.
												m_goalPoint = transform.parent.InverseTransformPoint(transform.position) + transform.parent.position;
								}
				}

				public void CheckProximity()
				{
								if (FloatingAssembly) {
												bool closeMatch = false;
												for (int i = 0; i < m_joinsWith.Length; i++) {
																if (m_joinsWith[i].Placed) {
																				// Example: a goal offset of (50, 0) and an actual
																				// offset of (60, 10) differ by about 14.1, which is
																				// under 24, so the clusters join.
																				Vector2 goalOffset = GoalPoint - m_joinsWith[i].GoalPoint; // Ideal position
																				Vector2 actualOffset = transform.position - m_joinsWith[i].transform.position; // Actual position
																				if ((goalOffset - actualOffset).magnitude < m_threshold) {
																								JigsawPiece root = m_joinsWith[i].ClusterRoot;
																								JigsawPiece myRoot = ClusterRoot;
																								// Comparing roots keeps pieces already in one
																								// cluster from locking again. Locking this root
																								// moves its whole cluster, because the members are
																								// its children.
																								if (root != myRoot) {
																												myRoot.LockTo(root);
																												closeMatch = true;
																								}
																				}
																}
												}
												if (closeMatch) {
																ParentPuzzle.CorrectPlacementSFX();
																ParentPuzzle.CheckCompleted();
												}
								}
				
								// Only a cluster root is tested against its own goal, since the
								// root's position places the whole cluster.
								if (AbsoluteAssembly && ClusterRoot == this) {
												if ((GoalPoint - new Vector2(transform.position.x, transform.position.y)).magnitude < m_threshold) {
																ParentPuzzle.CorrectPlacementSFX();
																LockTo(this);
																ParentPuzzle.CheckCompleted();
												}
								}
				}

				public void MoveToGoalPoint()
				{
								transform.position = new Vector3(GoalPoint.x, GoalPoint.y, transform.position.z);
				}

				public void LockTo(JigsawPiece jp)
				{
								// Locking to itself means sitting at the goal. Locking to another
								// piece joins that piece's cluster, and null just clears LockedTo.
								if (jp == this) {
												MoveToGoalPoint();
								}
								else if (jp != null) {
												jp = jp.ClusterRoot;
												jp.ClusterSize += ClusterSize;
												jp.Timestamp = Mathf.Max(Timestamp, jp.Timestamp);
												transform.parent = jp.transform;
												// The piece is placed at the root's position plus
												// the difference in goals; for example, a root at
												// (100, 100) with goals (20, 0) and (0, 0) puts it
												// at (120, 100). Z is taken from the root.
												transform.position = jp.transform.position + (Vector3)(GoalPoint - jp.GoalPoint);
								}
								LockedTo = jp;
				}

				public Coroutine FlyToGoalPoint()
				{
								return StartCoroutine(FlyToGoalPointCoroutine());
				}

				protected IEnumerator FlyToGoalPointCoroutine()
				{
								Vector3 start = transform.position;
								Vector3 end = new Vector3(GoalPoint.x, GoalPoint.y, transform.position.z);
								// t adds each frame's seconds, so the flight always takes about
								// one second whatever the distance. The piece then locks at its
								// goal and the puzzle saves.
								for (float t = 0f; t < 1f; t += Time.deltaTime) {
												transform.position = Vector3.Lerp(start, end, t);
												yield return 0;
								}
								LockTo(this);
								ParentPuzzle.SaveState();
				}
}
