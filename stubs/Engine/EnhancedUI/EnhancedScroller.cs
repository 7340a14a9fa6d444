// Stand-in for the EnhancedUI EnhancedScroller plug-in: a list view that asks its delegate for the
// number of cells and a cell view for every index, and holds the cell views under itself.
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
	public interface IEnhancedScrollerDelegate
	{
		int GetNumberOfCells(EnhancedScroller scroller);
		float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
		EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
	}

	public class EnhancedScrollerCellView : MonoBehaviour
	{
		[System.NonSerialized] public int dataIndex;
		public virtual void RefreshCellView() { }
	}

	public class EnhancedScroller : MonoBehaviour
	{
		readonly List<EnhancedScrollerCellView> activeCells = new List<EnhancedScrollerCellView>();

		public IEnhancedScrollerDelegate Delegate { get; set; }
		public float NormalizedScrollPosition { get; private set; }

		/// <summary>Drops the shown cell views and builds one for every index the delegate counts.</summary>
		public void ReloadData(float scrollPositionFactor = 0f)
		{
			foreach (var cell in activeCells) if (cell != null) Destroy(cell.gameObject);
			activeCells.Clear();
			NormalizedScrollPosition = Mathf.Clamp01(scrollPositionFactor);
			if (Delegate == null) return;
			int count = Delegate.GetNumberOfCells(this);
			for (int i = 0; i < count; i++)
			{
				float size = Delegate.GetCellViewSize(this, i);
				var cell = Delegate.GetCellView(this, i, i);
				cell.dataIndex = i;
				cell.transform.SetParent(transform, false);
				((RectTransform)cell.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size);
				cell.gameObject.SetActive(true);
				activeCells.Add(cell);
			}
		}

		/// <summary>A new cell view copied from the prefab.</summary>
		public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
		{
			return Instantiate(cellPrefab);
		}
	}
}
