/*
 * Abstract base for a list shown through an EnhancedScroller, with the controller acting as the
 * scroller's delegate. Start checks that a scroller is assigned, registers this object as its
 * delegate and makes sure Data exists. The scroller then asks for the cell count and for cell
 * views, and the subclass fills each view in RefreshCellViewData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;

public abstract class EnhancedListController : MonoBehaviour, IEnhancedScrollerDelegate
{
    protected List<object> Data;

    [SerializeField]
    protected EnhancedScroller ScrollView;

    [SerializeField]
    protected EnhancedScrollerCellView CellPrefab;

    public int CellSize;

    // Init functions

    protected virtual void Start()
    {
        if (ScrollView == null)
        {
            throw new Exception("Scroll view not set for list controller " + name);
        }

        ScrollView.Delegate = this;

        if (Data == null)
        {
            Data = new List<object>();
        }
    }

    // Delegate overrides

    public abstract void RefreshCellViewData(EnhancedScrollerCellView cellView, int dataIndex, int cellIndex);

    public virtual EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // Asks the scroller for a view built from CellPrefab, lets the subclass fill it, then
        // activates it before handing it back.
        EnhancedScrollerCellView cellView = ScrollView.GetCellView(CellPrefab);
        RefreshCellViewData(cellView, dataIndex, cellIndex);
        cellView.gameObject.SetActive(true);
        return cellView;
    }

    public virtual float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return CellSize;
    }

    public virtual int GetNumberOfCells(EnhancedScroller scroller)
    {
        return GetDataCount();
    }

    public int GetDataCount()
    {
        if (Data == null)
        {
            return 0;
        }

        return Data.Count;
    }
}
