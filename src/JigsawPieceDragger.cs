/*
 * A drag handle that holds the dragged pieces as children. When the drag ends, each child piece
 * checks its proximity to neighbours and goal, the children are detached, and the puzzle re-sorts
 * and saves.
 */
using UnityEngine;

[RequireComponent(typeof(Draggable))]
[AddComponentMenu("Activity/Jigsaw/Dragging Manager")]
public class JigsawPieceDragger : MonoBehaviour {
				public JigsawPuzzle ParentPuzzle { get; set; }

				public void OnDragEnded()
				{
								JigsawPiece[] children = GetComponentsInChildren<JigsawPiece>();
								foreach (JigsawPiece piece in children) {
												piece.OnDragEnded();
								}
								transform.DetachChildren();
								ParentPuzzle.SortPieces();
								ParentPuzzle.SaveState();
				}
}
