/*
 * Shows the end-of-level result for the current level: a header with title and artist, an animated
 * score bar, a perfect bar, a new-record marker and a perfect message. Awake hides every renderer
 * and caches child objects by path. Start reads the level and its PlayerPrefs values, lays out the
 * header, zeroes the bar and calls AnimateIn. AnimateIn triggers FinishAnimateIn through an iTween
 * oncomplete. FinishAnimateIn tweens the score into UpdatePercent, reveals the renderers and
 * starts AnimatePerfect. AnimatePerfect drives UpdatePerfect and ends by calling
 * AnimatePerfectMsg.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public	class levelenditem : MonoBehaviour
{
	public LevelData level;

	private float _percent;
	private bool _isNewRecord = true;

	private GameObject _bar;
	private GameObject _mask;
	private TextMesh _progressMesh;

	private GameObject _perfect;
	private GameObject _perfectbar;
	private GameObject _perfectmask;
	private TextMesh _perfectmesh;

	/// <summary>
	/// Largest allowed header width, measured from the title's x to the artist's right edge.
	/// </summary>
	private float _maxWidth = 1300;

	[System.NonSerialized]
	static public int lastMiss;
	[System.NonSerialized]
	static public int lastTotal;
	[System.NonSerialized]
	static public int lastNice = 30;
	[System.NonSerialized]
	static public int lastPerfect = 30;

	private float _nicePercent;
	private float _score;
	public bool testPercent;
	public float myPercent = 0.5f;

	public virtual void Awake()
	{
		// Everything stays hidden until FinishAnimateIn turns the renderers back on.
		ChangeRenderer(false);
		_bar = gameObject.transform.Find ("progress_bar/bar").gameObject;
		_mask = gameObject.transform.Find ("progress_bar/mask").gameObject;
		_progressMesh = (TextMesh)gameObject.transform.Find ("progress").GetComponent(typeof(TextMesh));
		_perfectbar = gameObject.transform.Find ("perfect_bar/bar").gameObject;
		_perfectmask = gameObject.transform.Find ("perfect_bar/mask").gameObject;
		_perfect = gameObject.transform.Find ("perfect").gameObject;
		_perfectmesh = (TextMesh)gameObject.transform.Find ("perfect/percent").GetComponent(typeof(TextMesh));
	}

	public virtual void Start()
	{
		level = Levels.GetInstance().currentLevel;
		if(level.color_2 != null) _colorizeText("progress", level.color_2);

		gameObject.transform.Find ("perfect_msg").gameObject.renderer.material.SetColor("_Color", level.color_1);
		gameObject.transform.Find ("perfect_msg").gameObject.renderer.material.SetColor("_SecondColor", level.color_2);
		gameObject.transform.Find ("perfect_msg").gameObject.renderer.enabled = false;

		gameObject.transform.Find ("progress_bar/bar").gameObject.renderer.material.SetColor("_Color", level.color_1);
		gameObject.transform.Find ("progress_bar/bar").gameObject.renderer.material.SetColor("_SecondColor", level.color_2);

		var title = gameObject.transform.Find ("header/title").GetComponent(typeof(TextMesh)) as TextMesh;
		var byMesh = gameObject.transform.Find("header/by").GetComponent(typeof(TextMesh)) as TextMesh;
		var artist = gameObject.transform.Find("header/artist").GetComponent(typeof(TextMesh)) as TextMesh;

		title.text = level.title.ToLower();

		string artistName = level.artistName.ToLower();
		float offset = 10;

		Bounds titleBounds = title.renderer.bounds;
		Bounds byBounds = byMesh.renderer.bounds;
		float width;

		// "by" is placed offset past the title's width, and the artist offset past the width of
		// "by".
		if(!string.IsNullOrEmpty(artistName)) {
			var byX = (title.transform.position.x + titleBounds.size.x + offset);
			Vector3 byPosition = byMesh.transform.position;
			byPosition.x = byX;
			byMesh.transform.position = byPosition;
			var artistX = byMesh.transform.position.x + byBounds.size.x + offset;
			Vector3 artistPosition = artist.transform.position;
			artistPosition.x = artistX;
			artist.transform.position = artistPosition;
			// The oversized width forces at least one pass. The appended "." makes that first pass
			// restore the full name, and later passes trim one character until the header fits or
			// the name is empty.
			width = 10000000;
			artistName = artistName + ".";

			while(width > _maxWidth && artistName.Length > 0) {
				artistName = artistName.Substring(0, artistName.Length - 1);
				artist.text = artistName;
				width = artist.transform.position.x - title.transform.position.x + artist.renderer.bounds.size.x;
			}

			// The ellipsis is added after the fit check, only when characters were removed.
			if(artistName != level.artistName.ToLower()) {
				artistName = artistName + "...";
				artist.text = artistName;
			}
		} else {
			// These are the TextMesh components, so the components are destroyed, not their
			// GameObjects.
			Object.Destroy(byMesh);
			Object.Destroy(artist);
		}

		// Keys are the title plus "_Last", the bare title for the high score, and the title plus
		// "_Perfect"; a missing key reads as 0.
		float lastScore = PlayerPrefs.GetFloat(level.title + "_Last");
		float highScore = PlayerPrefs.GetFloat(level.title);
		// The record flag stays on only if the last score is nonzero and at least the high score,
		// e.g. last 0.8 with high 0.8.
		if(lastScore < highScore || lastScore == 0) _isNewRecord = false;
		_score = PlayerPrefs.GetFloat(level.title + "_Last");
		UpdatePercent(0);
		AnimateIn(0);
	}

	public virtual void ChangeRenderer(bool isEnabled)
	{
		Component[] renderers = gameObject.GetComponentsInChildren(typeof(Renderer), false);
		foreach(Renderer r in renderers)
		{
			r.enabled = isEnabled;
		}
		(gameObject.transform.Find("perfect_msg")).gameObject.renderer.enabled = false;
	}

	public virtual void AnimateIn(float delay)
	{
		// A zero-length tween to alpha 0 acts as a delay timer whose completion calls
		// FinishAnimateIn.
		iTween.ColorTo(gameObject, iTween.Hash("a", 0, "time", 0, "delay", delay, "oncomplete", "FinishAnimateIn"));
	}

	public virtual void FinishAnimateIn()
	{
		float animationTime = 2;

		// Calls UpdatePercent with values running from 0 to _score over 2 seconds. UpdatePercent
		// clamps them to 0..1.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", _score, "onupdate", "UpdatePercent", "time", animationTime));
		iTween.ColorTo(gameObject, iTween.Hash("a", 1, "time", animationTime));

		ChangeRenderer(true);
	
		// The record marker is hidden again here because ChangeRenderer(true) just enabled it.
		if(!_isNewRecord) (gameObject.transform.Find("record")).gameObject.renderer.enabled = false;
		if(_score > 0) SfxManager.instance.PlaySound("LevelEndPercent");

		AnimatePerfect();
	}

	public virtual void AnimatePerfect()
	{
		float animationTime = 2;

		float perfect = PlayerPrefs.GetFloat(level.title + "_Perfect");
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", perfect, "onupdate", "UpdatePerfect", "oncomplete", "AnimatePerfectMsg", "time", animationTime));
		
	}

	public virtual IEnumerator AnimatePerfectMsg()
	{
		float perfect = PlayerPrefs.GetFloat(level.title + "_Perfect");
		// Only an exact value of 1 shows the message: after one second it slides up from 60 units
		// below.
		if (perfect == 1)
		{
			yield return new WaitForSeconds (1);
			GameObject msg = gameObject.transform.Find ("perfect_msg").gameObject;
			msg.renderer.enabled = true;
			iTween.MoveFrom (msg, msg.transform.position + Vector3.down * 60, 0.5f);
		}
	}

	public virtual void Update()
	{
		// Test switch that pins the score bar to myPercent every frame.
		if(testPercent) UpdatePercent(myPercent);
	}

	public virtual void UpdatePerfect(float percent)
	{
		percent = Mathf.Clamp(percent, 0, 1);

		float width = 853 * percent;
		// The mask shrinks as percent grows. At 0.25 its x scale is 0.75 of the bar's and its x is
		// 213.25.
		_perfectmask.transform.localScale = new Vector3( _perfectbar.transform.localScale.x * (1 - percent), _perfectmask.transform.localScale.y, _perfectmask.transform.localScale.z);
		Vector3 maskPosition = _perfectmask.transform.localPosition;
		maskPosition.x = width;
		_perfectmask.transform.localPosition = maskPosition;

		Vector3 perfectPosition = _perfect.transform.localPosition;
		// The label follows the fill but never goes left of 137: at 0.05, 85.3 becomes 137.
		perfectPosition.x = Mathf.Clamp(percent * 1706, 137, 1706);
		_perfect.transform.localPosition = perfectPosition;

		// The format pads to two digits: 0.07 shows "07%" and 1 shows "100%".
		_perfectmesh.text = string.Format("{0:00}%", Mathf.Floor(percent * 100));
	}
	
	public virtual void UpdatePercent(float percent)
	{
		percent = Mathf.Clamp(percent, 0, 1);

		float width = 853 * percent;
		_mask.transform.localScale = new Vector3( _bar.transform.localScale.x * (1 - percent), _mask.transform.localScale.y, _mask.transform.localScale.z);

		Vector3 maskPosition = _mask.transform.localPosition;
		maskPosition.x = width;
		_mask.transform.localPosition = maskPosition;
		// Unlike the perfect label this one is not padded, so 0.07 shows "7%".
		_progressMesh.text = Mathf.Floor(percent * 100) + "%";
		_percent = percent;
	}

	private void _colorizeText(string objectPath, Color color)
	{
		GameObject textObject = gameObject.transform.Find(objectPath).gameObject;
		textObject.renderer.material.SetColor("_Color", color);
	}
}
