/*
 * Runs a jigsaw whose pieces arrive by using their inventory items, then get dragged and locked
 * into clusters. ItemUsed and Skip mark pieces placed and call SaveState, which writes one token
 * per piece. Start reads those tokens back to restore placement and cluster links, then SortPieces
 * sets the depths. Drag stamps a time on the cluster root, and SortPieces uses it for stacking.
 * CheckCompleted finishes when all pieces share one root in floating mode, or every root sits in
 * place in absolute mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Activity/Jigsaw/Puzzle")]
[RequireComponent(typeof(ItemCatcher))]
public class JigsawPuzzle : Puzzle, ICaughtItemUser {
	public AudioClip[] m_correctPlacementSFX = new AudioClip[]{};
	public JigsawPiece[] m_pieces;
	public JigsawPieceDragger m_dragger;
	public StateString m_serializedState;
	public bool m_absoluteAssembly;
	public bool m_floatingAssembly;
	public bool m_moveToAbsoluteOnComplete;
	public GameObject m_finalPieceParent;
	public float m_lockedPieceZ = -10.0f;
	public float m_loosePieceZ = -50.0f;
	public float m_activePieceZ = -100.0f;

	/// <summary>
	/// Refuses activation when the unplaced pieces need more copies of an item than the inventory
	/// holds; e.g. three unplaced pieces sharing an item with Quantity 2 fail on the third count.
	/// </summary>
	public override bool CanBeActive {
		get {
			if (!Layer.IsActiveLayer(gameObject))
				return false;

			Dictionary<InventoryItem, int> counts = new Dictionary<InventoryItem, int>();
			for (int i = 0; i < m_pieces.Length; ++i) {
				JigsawPiece jp = m_pieces[i];
				if (!jp.Placed) {
					if (counts.ContainsKey(jp.m_item))
						counts[jp.m_item]++;
					else
						counts[jp.m_item] = 1;

					if (counts[jp.m_item] > jp.m_item.Quantity)
						return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Sorts cluster roots before non-roots, and roots by ascending Timestamp, so the most recently
	/// dragged root comes last; non-roots compare equal to each other.
	/// </summary>
	static Comparison<JigsawPiece> s_pieceSortOrder = delegate (JigsawPiece x, JigsawPiece y) {
		if (x.ClusterRoot != x)
			return y.ClusterRoot != y ? 0 : 1;
		if (y.ClusterRoot != y)
			return -1;
		if (x.Timestamp > y.Timestamp)
			return 1;
		else if (x.Timestamp < y.Timestamp)
			return -1;
		else
			return 0;
	};

	//from ICaughtItemUser
	public bool ItemUsed(InventoryItem item) {
		// Places only the first unplaced piece whose item matches, at the last input position but
		// keeping its z, then counts the item as consumed and saves; returns false when no
		// unplaced piece matches.
		int i = 0;
		for (; i < m_pieces.Length; ++i) {
			if (m_pieces[i].m_item == null)
				continue;

			if (m_pieces[i].m_item == item && !m_pieces[i].Placed) {
				m_pieces[i].Placed = true;
				m_pieces[i].transform.position = new Vector3(HybridInput.LastInputPosition.x, HybridInput.LastInputPosition.y, m_pieces[i].transform.position.z);
				m_pieces[i].m_itemConsumedCountVar.Value++;
				m_pieces[i].CheckProximity();
				SaveState();

				return true;
			}
		}

		return false;
	}

	public void CheckCompleted() {
		// Floating, non-absolute assembly needs every adjacent pair to share a cluster root, which
		// means all pieces form one cluster.
		if (m_floatingAssembly && !m_absoluteAssembly) {
			for (int i = 0; i < m_pieces.Length-1; ++i) {
				if (m_pieces[i].ClusterRoot != m_pieces[i+1].ClusterRoot)
					return;
			}
		}
		// Absolute assembly instead needs every piece's cluster root to be at its goal.
		if (m_absoluteAssembly) {
			for (int i = 0; i < m_pieces.Length; ++i) {
				if (!m_pieces[i].ClusterRoot.AbsoluteInPlace)
					return;
			}
		}

		StartCoroutine(OnCompleted());
	}

	public void SortPieces() {
		// Sorts a copy so m_pieces keeps its order, since SaveState writes indices into it.
		JigsawPiece[] pieces = new JigsawPiece[m_pieces.Length];
		Array.Copy(m_pieces, pieces, m_pieces.Length);
		Array.Sort(pieces, s_pieceSortOrder);

		for (int i = 0; i < pieces.Length; ++i) {
			JigsawPiece jp = pieces[i];
			// Non-roots sort after all roots, so the first non-root ends the loop.
			if (jp.ClusterRoot != jp)
				break;

			if (jp.Placed) {
				if (m_finalPieceParent != null)
					jp.transform.parent = m_finalPieceParent.transform;

				// Pieces in place share m_lockedPieceZ, while loose roots step 2 per sort position
				// toward m_activePieceZ; e.g. with the default -50, positions 0 and 3 get -50 and
				// -56.
				if (jp.AbsoluteInPlace)
					jp.transform.position = new Vector3(jp.transform.position.x, jp.transform.position.y, m_lockedPieceZ);
				else
					jp.transform.position = new Vector3(jp.transform.position.x, jp.transform.position.y, m_loosePieceZ - i*2);
			}
		}
	}

	public List<InventoryItem> DesiredItems() {
		List<InventoryItem> ret = new List<InventoryItem>();
		foreach (JigsawPiece piece in m_pieces) {
			ret.Add(piece.m_item);
		}
		return ret;
	}

	public override void Skip() {
		// Counts each unplaced piece's item as consumed first, then moves every piece to its goal
		// and locks it to itself before saving.
		for (int i = 0; i < m_pieces.Length; ++i) {
			if (!m_pieces[i].Placed) {
				m_pieces[i].m_itemConsumedCountVar.Value++;
				m_pieces[i].Placed = true;
			}
		}

		for (int i = 0; i < m_pieces.Length; ++i) {
			m_pieces[i].MoveToGoalPoint();
			m_pieces[i].LockTo(m_pieces[i]);
		}

		SaveState();

		base.Skip();
	}

	public void Drag(JigsawPiece jp, Vector2 position) {
		JigsawPiece clusterRoot = jp.ClusterRoot;

		// Get tangible with drag code
		m_dragger.transform.position = jp.transform.position;
		// Parenting the cluster root under the dragger lets its Draggable carry the whole cluster;
		// the fresh Timestamp makes SortPieces stack it last.
		clusterRoot.transform.parent = m_dragger.transform;
		clusterRoot.transform.position = new Vector3(clusterRoot.transform.position.x,
													 clusterRoot.transform.position.y,
													 m_activePieceZ);

		clusterRoot.Timestamp = Time.time;
		m_dragger.GetComponent<Draggable>().OnInputDown(position);
	}

	public void CorrectPlacementSFX() {
		if (m_correctPlacementSFX != null)
			AudioManager.PlaySFX(m_correctPlacementSFX);
	}

	[ContextMenu("Anchor all pieces")]
	public void AnchorAll() {
		for (int i = 0; i < m_pieces.Length; ++i) {
			m_pieces[i].SetGoalAtCurrent();
		}
	}

	public void SaveState() {
		// Tokens are "x" for unplaced, the piece's own index when in place, its root's Index when
		// locked to another piece, and "p" for a free placed root; e.g. "x p 1".
		string serializedState = string.Empty;
		for (int i = 0; i < m_pieces.Length; ++i) {
			if (!m_pieces[i].Placed)
				serializedState += "x";
			else if (m_pieces[i].AbsoluteInPlace)
				serializedState += i;
			else if (m_pieces[i].ClusterRoot != m_pieces[i])
				serializedState += m_pieces[i].ClusterRoot.Index;
			else
				serializedState += "p";

			if (i < m_pieces.Length-1)
				serializedState += " ";
		}
		m_serializedState.Value = serializedState;
	}

	protected override void Start() {
		// Index must be set on every piece before SaveState can write root indices.
		GetComponent<ItemCatcher>().User = this;
		m_dragger.ParentPuzzle = this;
		for (int i = 0; i < m_pieces.Length; ++i) {
			m_pieces[i].ParentPuzzle = this;
			m_pieces[i].FloatingAssembly = m_floatingAssembly;
			m_pieces[i].AbsoluteAssembly = m_absoluteAssembly;
			m_pieces[i].Index = i;
		}

		// With no saved state, pieces lacking an item count as placed from the start.
		if (m_serializedState.Value == string.Empty) {
			for (int i = 0; i < m_pieces.Length; ++i) {
				if (m_pieces[i].m_item == null)
					m_pieces[i].Placed = true;
				else
					m_pieces[i].Placed = false;
			}
		}
		else {
			// Expects one token per piece; e.g. "x p 1" leaves piece 0 out, piece 1 loose, and
			// locks piece 2 to piece 1.
			string[] savedData = m_serializedState.Value.Split(' ');
			for (int i = 0; i < m_pieces.Length; ++i) {
				if (savedData[i] == "x")
					m_pieces[i].Placed = false;
				else if (savedData[i] == "p")
					m_pieces[i].Placed = true;
				else {
					m_pieces[i].Placed = true;
					int j = int.Parse(savedData[i]);
					m_pieces[i].LockTo(m_pieces[j]);
				}
			}
		}
		SortPieces();

		base.Start();
	}

	protected override IEnumerator OnCompleted() {
		// The lockout is lifted only after the fanfare, so skipping is held off for the whole
		// closing sequence.
		SkippableLockout.Add();

		// If it's a floating assembly AND it's not an absolute assembly AND the flag is set, get the pieces to floaty out in formation
		if (m_floatingAssembly && !m_absoluteAssembly && m_moveToAbsoluteOnComplete) {
			// Flies the single shared cluster to its goal, then locks each piece to itself so each
			// stands alone in its final spot.
			yield return m_pieces[0].ClusterRoot.FlyToGoalPoint();
			foreach (JigsawPiece jp in m_pieces) {
				jp.LockTo(jp);
				if (m_finalPieceParent != null)
					jp.transform.parent = m_finalPieceParent.transform;
			}
		}

		yield return CompletionFanfare.Go();

		Active = false;
		SkippableLockout.Subtract();
		if (m_actionQueueOnCompleted) {
			m_actionQueueOnCompleted.StartActionQueue();
		}
	}

	[ContextMenu("Move all pieces to goal")]
	protected void MovePiecesToGoal() {
		foreach (JigsawPiece jp in m_pieces) {
			jp.ParentPuzzle = this;
			jp.transform.position = new Vector3(jp.GoalPoint.x, jp.GoalPoint.y, m_lockedPieceZ);
		}
	}
}
