/*
 * Lays out its children as a grid of equal cells. The grid size comes from the fit type and the
 * child count, and the cell size from the rect minus spacing and padding. All the work happens in
 * the horizontal input pass, and UpdateGrid reruns it after the fit type, rows or columns have
 * been changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlexibleGridLayout : LayoutGroup
{
	public enum FitType
	{
		Uniform,
		Width,
		Height,
		FixedRows,
		FixedColumns
	}

	[SerializeField]
	private FitType fitType;

	[SerializeField]
	private int rows;
	[SerializeField]
	private int columns;
	[SerializeField]
	private Vector2 cellSize;
	[SerializeField]
	private Vector2 spacing;

	[SerializeField]
	private bool fitColumns;
	[SerializeField]
	private bool fitRows;

	[SerializeField]
	private bool countInactiveChildren = true;
	/// <summary>
	/// The other three layout overrides are empty, so this pass both sizes the cells and places
	/// every child.
	/// </summary>
	public override void CalculateLayoutInputHorizontal()
	{
		base.CalculateLayoutInputHorizontal();

		int childCount = 0;
		if(countInactiveChildren)
		{
			childCount = transform.childCount;
		}
		else
		{
			foreach (Transform child in transform)
			{
				if(child.gameObject.activeSelf) 
				{
					childCount++;
				}
			}
		}
		
		// These three fit types start from a near-square grid and force both cell dimensions to
		// fit the rect. For example, 5 children give a square root of about 2.24, so 3 rows and 3
		// columns.
		if(fitType == FitType.Uniform || fitType == FitType.Width || fitType == FitType.Height)
		{
			fitColumns = true;
			fitRows = true;
			float squareRoot = Mathf.Sqrt(childCount);
			rows = Mathf.CeilToInt(squareRoot);
			columns = Mathf.CeilToInt(squareRoot);

		}

		// With Width and 5 children, the 3 columns stay and rows become ceil(5/3) = 2. With
		// FixedColumns, the serialized column count is used.
		if(fitType == FitType.Width || fitType == FitType.FixedColumns)
		{
			rows = Mathf.CeilToInt(childCount / (float)columns);
		}

		// With Height, the rows stay and columns become ceil(childCount / rows). With FixedRows,
		// the serialized row count is used.
		if(fitType == FitType.Height || fitType == FitType.FixedRows)
		{
			columns = Mathf.CeilToInt(childCount / (float)rows);
		}

		float parentWidth = rectTransform.rect.width;
		float parentHeight = rectTransform.rect.height;

		// Each cell takes an equal share of the width after the gaps and padding are removed. For
		// a width of 300, 3 columns, spacing 10 and no padding: 100 - (10/3)*2 ≈ 93.33, and
		// 3*93.33 + 2*10 = 300.
		float cellWidth = parentWidth / columns - ((spacing.x / columns) * (columns - 1)) - (padding.left / (float)columns) - (padding.right / (float)columns);
        float cellHeight = parentHeight / rows - ((spacing.y / rows) * (rows - 1)) - (padding.top / (float)rows) - (padding.bottom / (float)rows);

		// When fitColumns or fitRows is off, the serialized cell size is kept on that axis.
		// Uniform, Width and Height always switch both on.
		cellSize.x = fitColumns ? cellWidth : cellSize.x;
		cellSize.y = fitRows ? cellHeight : cellSize.y;
		int columnCount = 0;
		int rowCount = 0;

		// Placement goes through rectChildren, the children the base LayoutGroup includes in
		// layout, in row-major order. For example, with 3 columns, index 4 lands in row 1, column
		// 1.
		for(int i = 0; i < rectChildren.Count; i++)
		{
			rowCount = i / columns;
			columnCount = i % columns;

			var item = rectChildren[i];

			var xPos = (cellSize.x * columnCount) + (spacing.x * columnCount) + padding.left;
			var yPos = (cellSize.y * rowCount) + (spacing.y * rowCount) + padding.top;

			SetChildAlongAxis(item, 0, xPos, cellSize.x);
			SetChildAlongAxis(item, 1, yPos, cellSize.y);

		}
	}
	public override void CalculateLayoutInputVertical()
	{
	}

	public override void SetLayoutHorizontal()
	{
	}

	public override void SetLayoutVertical()
	{
	}

	public void ChangeFitType(FitType newFitType) {
		fitType = newFitType;
	}

	public void ChangeNumberOfRows(int numberOfRows) {
		rows = numberOfRows;
	}

	public void ChangeNumberOfColumns(int numberOfColumns) {
		columns = numberOfColumns;
	}

	public void UpdateGrid() {
		CalculateLayoutInputHorizontal();
	}

	public int NumberOfRows() {
		return rows;
	}

	public int NumberOfColumns() {
		return columns;
	}

	public Vector2 CellSize() {
		return cellSize;
	}

	public Vector2 CellSpacing() {
		return spacing;
	}
}
