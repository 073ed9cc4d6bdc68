/*
 * Fills a UI area with a grid of alternating triangle tiles and animates it with LeanTween.
 * Initialize builds the tile list once through DrawBackground, which lays out columns with
 * DrawTriangle and drops tiles outside the screen. It then starts idle loops on about a tenth of
 * the tiles; each loop flashes a random tile to highlightColor, returns it to a palette color, and
 * restarts itself. The intro and outro animations fade the background, overlay and tiles in or out
 * and iterate the tile list, so Initialize must run before them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TiledBackground : MonoBehaviour
{
	public RectTransform background;
	public RectTransform tilesRoot;
	public RectTransform overlay;
	public GameObject tilePrefab;
	public GameObject tilePrefabAlt;
	public Color highlightColor;
	public Color[] colors;
	public Vector2 gapSize = Vector2.zero;

	public bool startInvisible;
	public bool autoRun = true;

	private float tileWidth;
	private float tileHeight;

	private int lastX;
	private float currentX;
	private float currentY;

	private List<RectTransform> tiles;

	// Use this for initialization
	void Start ()
	{
		if (autoRun) Initialize ();
	}

	public void Initialize ()
	{
		// A non-null list means the grid is already built, so repeated calls do nothing.
		if (tiles != null) return;
		tiles = new List<RectTransform>();
		DrawBackground ();

		// For example, 47 tiles give ceil(4.7)=5 independent idle loops.
		int c = Mathf.CeilToInt (tiles.Count * 0.1f);
		for (int i = 0; i < c; i++)
		{
			PlayIdleAnimation ();
		}
	}

	public void DrawBackground ()
	{
		Image firstImage = tilePrefab.GetComponent <Image> ();
		tileWidth = firstImage.sprite.textureRect.width;
		tileHeight = firstImage.sprite.textureRect.height;

		// The grid is sized 60% beyond the screen so staggered columns still cover it, and the
		// extras are culled below. For example, a 1920-pixel-wide screen with 100-pixel tiles
		// gives ceil(30.72)=31 columns.
		int maxX = Mathf.CeilToInt (Screen.width / tileWidth * 1.6f);
		int maxY = Mathf.CeilToInt (Screen.height / tileHeight * 1.6f);
		lastX = 0;
		currentX = 0;
		currentY = 0;

		for (int x = 0; x < maxX; x++)
		{
			for (int y = 0; y < maxY; y++)
			{
				var triangle = Instantiate (((x % 2 == 0) ? tilePrefab : tilePrefabAlt));
				triangle.transform.SetParent (tilesRoot, false);
				triangle.SetActive (true);
				RectTransform rect = DrawTriangle (triangle, x, y);
				// Tiles placed right of the screen, above y=0 or below -Screen.height are removed
				// and destroyed right after creation.
				if (rect.anchoredPosition.x > Screen.width)
				{
					tiles.Remove (rect);
					Destroy (rect.gameObject);
				}
				if (rect.anchoredPosition.y > 0 || rect.anchoredPosition.y < -Screen.height)
				{
					tiles.Remove (rect);
					Destroy (rect.gameObject);
				}
			}
		}
	}

	RectTransform DrawTriangle (GameObject triangle, int x, int y)
	{
		// Columns come in pairs. Each even column after the first starts a new pair that moves
		// right by one tile width plus 1.25 gaps and half a tile up, so x=2 sits at tileWidth+1.25
		// gaps. Odd columns use their pair's x plus one gap and sit half a tile lower,
		// interlocking the triangles.
		if (x != lastX && x % 2 == 0)
		{
			//New column
			currentX += (tileWidth + gapSize.x * 1.25f);
			lastX = x;
			currentY += tileHeight * 0.5f;
		}

		RectTransform rect = triangle.transform as RectTransform;
		Vector2 pos = Vector2.zero;
		pos.x = currentX;
		pos.y = currentY - (y * tileHeight);

		if (x % 2 != 0)
		{
			pos.x += gapSize.x;
			pos.y -= tileHeight * 0.5f;
		}

		rect.anchoredPosition = pos;

		Color cr = colors.RandomElement ();
		// With startInvisible the tile keeps its palette color but gets alpha 0, ready for the
		// intro fade.
		if (startInvisible) cr.a = 0;
		Image im = triangle.GetComponent <Image> ();
		im.color = cr;

		tiles.Add (rect);
		return rect;
	}

	public void PlayIntroAnimation ()
	{
		LeanTween.alpha (background, 1, 0.2f);
		LeanTween.alpha (overlay, 0.8f, 0.2f);

		for (int i = 0; i < tiles.Count; i++)
		{
			var tile = tiles[i];
			float delay = Random.Range (0.2f, 0.5f);
			LeanTween.alpha (tile, 1f, 0.2f).setDelay (delay);
		}
	}

	void PlayIdleAnimation ()
	{
		RectTransform randomTile = tiles [Random.Range (0, tiles.Count - 1)];
		// The return tween calls PlayIdleAnimation again when it completes, so each call becomes
		// an endless chain over random tiles. The random start delay of up to one second staggers
		// the chains.
		System.Action lERPBACK = () => {
			LeanTween.color (randomTile, colors.RandomElement (), 0.5f).setOnComplete (PlayIdleAnimation);
		};
		LeanTween.color (randomTile, highlightColor, 0.5f).setOnComplete (lERPBACK).setDelay (Random.Range (0f, 1f));
	}

	public void PlayOutroAnimation ()
	{
		PlayOutroAnimation (null);
	}

	public void PlayOutroAnimation (System.Action callback)
	{
		LeanTween.alpha (background, 0f, 0.2f).setDelay (0.6f);
		LeanTween.alpha (overlay, 0f, 0.2f).setDelay (0.6f);
		for (int i = 0; i < tiles.Count; i++)
		{
			var tile = tiles[i];
			float delay = Random.Range (0.2f, 0.5f);
			// Running idle or intro tweens are cancelled on each tile so they cannot override the
			// fade-out.
			LeanTween.cancel (tile);
			//Just make the last object call this to be sure
			if (i == tiles.Count - 1)
			{
				// The last tile's fixed 0.5 s delay is at least as long as every random delay, and
				// all fades last 0.2 s, so its completion fires after the other fades are done. It
				// then forces alpha 0 on every tile and runs the callback.
				delay = 0.5f;
				LeanTween.alpha (tile, 0f, 0.2f).setDelay (delay).setOnComplete (()=>{
					OnOutroEnd ();
					if(callback != null) callback.Invoke();
				});
			} else {
				LeanTween.alpha (tile, 0f, 0.2f).setDelay (delay);
			}
		}
	}

	/// <summary>
	/// Forces every tile to full alpha and, when autoRun is set, starts ten more idle chains.
	/// </summary>
	void OnIntroEnd ()
	{
		foreach (var tile in tiles)
		{
			var im = tile.GetComponent <Image> ();
			Color originalCol = im.color;
			originalCol.a = 1;
			im.color = originalCol;
		}

		if (autoRun)
		{
			for (int i = 0; i < 10; i++)
			{
				PlayIdleAnimation ();
			}
		}
	}

	void OnOutroEnd ()
	{
		foreach (var tile in tiles)
		{
			var im = tile.GetComponent <Image> ();
			Color originalCol = im.color;
			originalCol.a = 0;
			im.color = originalCol;
		}
	}

	/// <summary>
	/// Destroys the tile objects but leaves the list populated, so a later Initialize call will not
	/// rebuild the grid.
	/// </summary>
	public void Cleanup ()
	{
		foreach (var tile in tiles)
		{
			Destroy (tile.gameObject);
		}
	}
}
