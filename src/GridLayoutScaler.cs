/*
 * Resizes the cells of a GridLayoutGroup on the same object once, at Start. The padded area is
 * split by the constraint count, optionally made square, then clamped between the current cell
 * size and MaxSize. If the grid is missing or not set to a fixed row or column count, it logs an
 * error and changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GridLayoutScaler : MonoBehaviour
{
	public Vector2 MaxSize;
	public bool ForceSquareDimensions;

	public void Start()
	{
		StartCoroutine(this.Resize());
	}

	/// <summary>
	/// There is no yield before the end, so this runs to completion inside the StartCoroutine call
	/// in Start.
	/// </summary>
	private IEnumerator Resize()
	{
		var grid = this.GetComponent<GridLayoutGroup>();
		if (grid == null)
		{
			Debug.LogError("Could not find grid layout group attached to object " + this.gameObject.name);
			yield break;
		}

		if (grid.constraint != GridLayoutGroup.Constraint.FixedColumnCount && grid.constraint != GridLayoutGroup.Constraint.FixedRowCount)
		{
			Debug.LogError("Cannot adjust grid layout scale: type must be either fixed column or row count. Object: " + this.gameObject.name);
			yield break;
		}

		var rect = this.GetComponent<RectTransform>();
		var rectWidth = rect.rect.width - grid.padding.left - grid.padding.right;
		var rectHeight = rect.rect.height - grid.padding.bottom - grid.padding.top;
		var constraintCount = grid.constraintCount;
		// Both axes are divided by the same count. Example: a padded 600 by 400 area with a count
		// of 3 gives 200 by 133.3, and ForceSquareDimensions turns that into 200 by 200.
		var newSize = new Vector2(rectWidth / constraintCount, rectHeight / constraintCount);
		if (ForceSquareDimensions)
		{
			newSize.x = Mathf.Max(newSize.x, newSize.y);
			newSize.y = newSize.x;
		}

		newSize = ConstrainCellSize(newSize, grid.cellSize, MaxSize);

		grid.cellSize = newSize;
	}

	private static Vector2 ConstrainCellSize(Vector2 calculatedSize, Vector2 currentsize, Vector2 maxSize)
	{
		// The existing cell size is the lower limit, so cells can grow toward MaxSize but never
		// shrink below it.
		var minimumWidth = currentsize.x;
		var minimumHeight = currentsize.y;
		var constrainedW = Mathf.Clamp(calculatedSize.x, minimumWidth, maxSize.x);
		var constrainedH = Mathf.Clamp(calculatedSize.y, minimumHeight, maxSize.y);
		return new Vector2(constrainedW, constrainedH);
	}
}
