/*
 * Builds small UI hierarchies with the Ui helpers and checks each extension component: page
 * snapping with pagination, a table view refilled from an adapter, a grid that resizes cells to
 * fill its constraint, a vertical colour gradient on mesh vertices, centring an item in a scroll
 * view, and the main play top bar fading while the plane is under it. Tests step Engine frames so
 * the components run their updates before the asserts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class UiComponentTests : GameTest
{
	/// <summary>
	/// Minimal adapter that makes one cell per name, each a new RectTransform with no parent, so
	/// the table has to place it under its content.
	/// </summary>
	class Cells : TableViewAdapter
	{
		public string[] names;
		public int numberOfItems() => names.Length;
		public RectTransform cellAtIndex(int i) => Ui.Rect(names[i], null);
	}

	/// <summary>
	/// Names of the direct children in order, so cell order is checked too.
	/// </summary>
	static string[] Children(Transform t) => t.Cast<Transform>().Select(c => c.name).ToArray();

	[Fact]
	public void ScrollSnapTurnsPagesBySwipeAndButton()
	{
		var snap = Ui.Panel<HorizontalScrollSnap>("Snap");
		var scroll = snap.GetComponent<ScrollRect>();
		var content = scroll.content = Ui.Rect("Content", snap.transform);
		// Three pages of 720, laid at x 0, 720 and 1440, fill the 2160-wide content.
		content.sizeDelta = new Vector2(2160, 1280);
		for (int i = 0; i < 3; i++) Ui.Rect("Page" + i, content, 720 * i);
		snap.Pagination = Ui.Node("Dots", snap.transform);
		for (int i = 0; i < 3; i++) Ui.Toggle("Dot" + i, snap.Pagination.transform);
		snap.NextButton = Ui.Button("Next", snap.transform).gameObject;
		snap.onPageChange = new ScrollEvent();
		var pages = new List<int>();
		// Records each page index reported, to check the sequence of page changes.
		snap.onPageChange.AddListener(pages.Add);
		snap.gameObject.SetActive(true);
		Engine.Frame();
		// Simulates a drag: it moves the content by dx, waits the given number of frames (more
		// frames make a slower swipe), releases, and gives the snap 2 seconds to settle.
		void Swipe(float dx, int frames)
		{
			snap.OnDrag(new PointerEventData());
			content.localPosition += new Vector3(dx, 0, 0);
			for (int i = 0; i < frames; i++) Engine.Frame();
			snap.OnEndDrag(new PointerEventData());
			Engine.Run(2);
		}
		// A quick long swipe left turns to the next page; a slow one right from the first page settles back.
		Swipe(-150, 3);
		// Page 1 sits at x = -720.
		Assert.Equal(-720, content.localPosition.x, 0);
		content.localPosition = Vector3.zero;
		Swipe(50, 40);
		Assert.Equal(0, content.localPosition.x, 0);
		Assert.True(Host.Tap("Next", 2));
		Assert.Equal(-720, content.localPosition.x, 0);
		// Next page, back to the first, then next again; the dots follow, with only Dot1 on.
		Assert.Equal(new[] { 1, 0, 1 }, pages);
		Assert.Equal(new[] { false, true, false }, snap.Pagination.GetComponentsInChildren<Toggle>().Select(t => t.isOn));
	}

	[Fact]
	public void TableViewRebuildsItsCellsFromTheAdapter()
	{
		var table = Ui.Add<TableView>("Table", null);
		table.content = Ui.Rect("Content", table.transform);
		table.SetAdapter(new Cells { names = new[] { "a", "b", "c" } });
		Assert.Equal(new[] { "a", "b", "c" }, Children(table.content));
		// Replacing the adapter rebuilds the cells after a frame, leaving only the new one.
		table.SetAdapter(new Cells { names = new[] { "d" } });
		Engine.Frame();
		Assert.Equal(new[] { "d" }, Children(table.content));
	}

	[Fact]
	public void GridCellsExpandToFillTheFixedColumnsOrRows()
	{
		// Builds a 720×400 grid with 20/20 left and right padding, 5/15 top and bottom padding,
		// and 10 spacing.
		GridLayoutGroup Grid(GridLayoutGroup.Constraint c, int count)
		{
			var g = Ui.Panel<AutoExpandGridLayoutGroup>("Grid");
			g.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(720, 400);
			var grid = g.GetComponent<GridLayoutGroup>();
			grid.constraint = c;
			grid.constraintCount = count;
			grid.spacing = new Vector2(10, 10);
			grid.padding = new RectOffset(20, 20, 5, 15);
			grid.cellSize = new Vector2(100, 150);
			g.gameObject.SetActive(true);
			return grid;
		}
		var cols = Grid(GridLayoutGroup.Constraint.FixedColumnCount, 3);
		var rows = Grid(GridLayoutGroup.Constraint.FixedRowCount, 2);
		Engine.Frame();
		// Three columns: (720 - 40 - 2×10) / 3 = 220 wide, with height kept at the 100:150 ratio,
		// so 330.
		Assert.Equal(new Vector2(220, 330), cols.cellSize);
		// Two rows: (400 - 20 - 10) / 2 = 185 high, with width 185 × 100/150 ≈ 123.333.
		Assert.Equal(185, rows.cellSize.y, 3);
		Assert.Equal(123.333, rows.cellSize.x, 3);
	}

	[Fact]
	public void GradientColoursVerticesBottomToTop()
	{
		var effect = Ui.Add<GradientEffect>("Label", null);
		effect.topColor = new Color32(255, 255, 255, 255);
		effect.bottomColor = new Color32(0, 0, 0, 255);
		// Three vertices at y 10, 40 and 0, so the gradient spans the 0 to 40 range.
		var mesh = new VertexHelper(new[] { 10f, 40f, 0f }.Select(y => new UIVertex { position = new Vector3(0, y, 0) }));
		effect.ModifyMesh(mesh);
		var v = new List<UIVertex>();
		mesh.GetUIVertexStream(v);
		// Red goes from black at the bottom to white at the top: y 10 is a quarter of the way, 255
		// × 0.25 = 63.75, stored as 63.
		Assert.Equal(new byte[] { 63, 255, 0 }, v.Select(x => x.color.r));
	}

	[Fact]
	public void EnsureVisibleCentresAnItemWithinTheContent()
	{
		var view = Ui.Add<ScrollRectEnsureVisible>("View", null);
		view.gameObject.AddComponent<RectTransform>();
		var content = view.GetComponent<ScrollRect>().content = Ui.Rect("Content", view.transform);
		content.sizeDelta = new Vector2(2000, 400);
		var near = Ui.Rect("Near", content, 500);
		view.CenterToItem(near);
		// An item at 500 is centred by moving the content to -500, and a second call leaves it
		// there.
		Assert.Equal(-500, content.anchoredPosition.x, 3);
		view.CenterToItem(near);
		Assert.Equal(-500, content.anchoredPosition.x, 3);
		view.CenterToItem(Ui.Rect("Far", content, 1900));
		// The item at 1900 stops at -1280, the content's limit.
		Assert.Equal(-1280, content.anchoredPosition.x, 3);
		view.CenterToItem(Ui.Rect("First", content, -100));
		// An item left of the origin clamps to 0 instead of a positive offset.
		Assert.Equal(0, content.anchoredPosition.x, 3);
	}

	[Fact]
	public void TopBarFadesWhileThePlayerFliesUnderIt()
	{
		StartGame();
		PlayerPrefsManager.viewHelpMainPlay = true;
		SceneManager.LoadScene("MainPlay");
		Engine.Run(3);
		var bar = Host.Find("TopBar").GetComponent<CanvasGroup>();
		var plane = GameObject.FindGameObjectWithTag("Player").transform;
		Assert.Equal(1, bar.alpha);
		// At y 4.5 the plane is under the bar, which fades to 0.3 within one frame; back at 0 it
		// returns to full alpha.
		plane.position = new Vector3(0, 4.5f, 0);
		Engine.Frame();
		Assert.Equal(0.3f, bar.alpha);
		plane.position = new Vector3(0, 0, 0);
		Engine.Frame();
		Assert.Equal(1, bar.alpha);
		Assert.Empty(Engine.Errors);
	}
}
