using System;
using UnityEngine;
using Xunit;

// The grids of the screens (the SDK's, the recentring one and the rank list's), their items and
// the rank rows: where a grid stands, its size and the item that a click reports.
public class GridTests : IDisposable
{
	public GridTests()
	{
		TestClient.NewPrefs("grids");
		TestClient.Quit();
	}

	public void Dispose()
	{
		TestClient.Quit();
	}

	// A recentring grid that starts with an item centres that one cell from where it was placed.
	[Fact]
	public void RecentringGridWithAnItemAtStartCentresFromItsPlacedPosition()
	{
		GameObject go = Make.Obj("grid");
		go.transform.position = new Vector3(50, 0, 0);
		UIGrid grid = go.AddComponent<UIGrid>();
		grid.maxPerLine = 5;
		grid.cellWidth = 100;
		Make.Obj("item", go).AddComponent<BFGridItem>();

		BFGridManager manager = go.AddComponent<BFGridManager>();
		// four empty cells of 100 shift it by 200
		Assert.Equal(250f, go.transform.position.x);

		manager.AddItem(Make.Obj("item2").AddComponent<BFGridItem>());
		Assert.Equal(200f, go.transform.position.x);
	}

	// Taking an item out of a recentring grid sizes its widget and collider to the cells left.
	[Fact]
	public void RemovingAnItemShrinksTheGridDimensionToTheItemsLeft()
	{
		GameObject go = Make.Obj("grid");
		UIGrid grid = go.AddComponent<UIGrid>();
		grid.maxPerLine = 5;
		grid.cellWidth = 100;
		grid.cellHeight = 50;
		UIWidget widget = go.AddComponent<UIWidget>();
		BoxCollider box = go.AddComponent<BoxCollider>();
		BFGridManager manager = go.AddComponent<BFGridManager>();
		go.AddComponent<BFGridDimension>();
		for (int i = 0; i < 3; i++)
			manager.AddItem(Make.Obj("item" + i).AddComponent<BFGridItem>());
		Engine.Run(0.1f);
		Assert.Equal(300, widget.width);

		manager.RemoveItem(manager.GetItem(1));
		Assert.Equal(200, widget.width);
		Assert.Equal(200f, box.size.x);
	}

	// After an item leaves a grid, a click on a later item reports the index where the grid holds it.
	[Fact]
	public void ClickAfterARemovalReportsTheItemsPlaceInTheGrid()
	{
		BFGridManager bfGrid = Prefabs.Grid<BFGridManager>("bfGrid", null);
		BFGridItem[] bfItems = new BFGridItem[3];
		for (int i = 0; i < 3; i++)
			bfGrid.AddItem(bfItems[i] = Prefabs.Item<BFGridItem>("bf" + i, bfGrid.gameObject));
		int clicked = -1;
		bfGrid.RegisterItemClickListener(index => clicked = index);
		bfGrid.RemoveItem(bfItems[0]);
		bfItems[2].GetComponent<UIButton>().Tap();
		Assert.Same(bfItems[2], bfGrid.GetItem(clicked));

		// the SDK's grid, then an item added after the removal
		PriraDor.GridManager sdkGrid = Prefabs.Grid<PriraDor.GridManager>("sdkGrid", null);
		PriraDor.GridItem[] sdkItems = new PriraDor.GridItem[4];
		for (int i = 0; i < 3; i++)
			sdkGrid.AddItem(sdkItems[i] = Prefabs.Item<PriraDor.GridItem>("sdk" + i, sdkGrid.gameObject));
		sdkGrid.RegisterItemClickListener(index => clicked = index);
		sdkGrid.RemoveItem(sdkItems[1]);
		sdkGrid.AddItem(sdkItems[3] = Prefabs.Item<PriraDor.GridItem>("sdk3", sdkGrid.gameObject));
		sdkItems[2].GetComponent<UIButton>().Tap();
		Assert.Same(sdkItems[2], sdkGrid.GetItem(clicked));
		sdkItems[3].GetComponent<UIButton>().Tap();
		Assert.Same(sdkItems[3], sdkGrid.GetItem(clicked));

		// the rank list's grid
		DGridManager rankGrid = Prefabs.Grid<DGridManager>("rankGrid", null);
		DGridItem[] rows = new DGridItem[3];
		for (int i = 0; i < 3; i++)
			rankGrid.AddItem(rows[i] = Prefabs.Item<DGridItem>("row" + i, rankGrid.gameObject), false);
		rankGrid.RegisterItemClickListener(index => clicked = index);
		rows[0].RemoveFromGrid();
		rows[2].GetComponent<UIButton>().Tap();
		Assert.Same(rows[2], rankGrid.GetItem(clicked));
	}

	// A rank row hidden and shown again (its tab switched away and back) reports a click once.
	[Fact]
	public void RankRowShownAgainReportsAClickOnce()
	{
		DGridManager grid = Prefabs.Grid<DGridManager>("grid", null);
		DRankItem row = Prefabs.Item<DRankItem>("rankItem", grid.gameObject);
		grid.AddItem(row, false);
		int clicks = 0;
		grid.RegisterItemClickListener(index => clicks++);

		grid.gameObject.SetActive(false);
		grid.gameObject.SetActive(true);
		row.GetComponent<UIButton>().Tap();
		Assert.Equal(1, clicks);
	}
}
