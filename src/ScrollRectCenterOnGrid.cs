/*
 * Each frame, unless a drag is under way, moves a position counted in grids toward the target grid
 * at moveSpeed grids a second. When a drag ends, the target becomes the nearest whole grid. Every
 * moving frame raises onGridChange, and reaching the target raises onGridSelect once.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Pages a scroll view grid by grid. While it moves it reports the nearest grid and how centred it
/// is (alpha 1 centred, 0 halfway between); when it settles it reports the grid.
/// </summary>
public class ScrollRectCenterOnGrid : MonoBehaviour
{
    [Serializable]
    public class ScrollRectCenterOnGridParam
    {
        public int index;
        public float alpha;
    }

    [Serializable]
    public class GridChangeEvent : UnityEvent<ScrollRectCenterOnGridParam> { }

    [Serializable]
    public class GridSelectEvent : UnityEvent<int> { }

    public GridChangeEvent onGridChange = new GridChangeEvent();
    public GridSelectEvent onGridSelect = new GridSelectEvent();
    // grids a second
    public float moveSpeed = 4;

    public bool IsDragging { get; private set; }

    private float position;
    private int targetIndex;
    private bool isMoving;

    public void OnBeginDrag()
    {
        IsDragging = true;
    }

    public void OnEndDrag()
    {
        IsDragging = false;
        MoveToIndex(Mathf.RoundToInt(position), false);
    }

    public void MoveToIndex(int index, bool immediately = true)
    {
        targetIndex = index;
        if (immediately)
        {
            // The position jumps, but the next Update still raises onGridChange and onGridSelect.
            position = index;
        }
        isMoving = true;
    }

    void Update()
    {
        if (!isMoving || IsDragging)
        {
            return;
        }
        float step = moveSpeed * Time.deltaTime;
        // Within one frame's step it snaps to the target, so it never overshoots and the exact
        // check below can end the move.
        if (Math.Abs(targetIndex - position) <= step)
        {
            position = targetIndex;
        }
        else
        {
            position += Math.Sign(targetIndex - position) * step;
        }
        int nearest = Mathf.RoundToInt(position);
        // Position 2.25 gives nearest 2 and alpha 0.5.
        onGridChange.Invoke(new ScrollRectCenterOnGridParam { index = nearest, alpha = 1 - 2 * Math.Abs(position - nearest) });
        if (position == targetIndex)
        {
            isMoving = false;
            onGridSelect.Invoke(targetIndex);
        }
    }
}
