/*
 * Drives one entry of a level list. Awake hides it and caches the progress bar parts, and Create
 * fills in title, artist and length from a LevelData and lays out the header. AnimateIn starts an
 * iTween tween whose completion calls FinishAnimateIn, which shows the renderers and animates the
 * stored progress. UpdatePercent is the single place that draws progress, called directly and as
 * iTween's onupdate target. LoopProgress and ResetLoopProgress keep the bar sweeping by scheduling
 * each other with no end.
 */
using UnityEngine;
using Boo.Lang;
using System;
using System.Collections;

[Serializable]
public class LevelSelectItem : MonoBehaviour {
	public LevelData levelData;
	public float loopSpeed;
	
	private float _percent;
	private GameObject _bar;
	private Quad _barQuad;
	private GameObject _mask;
	private Quad _maskQuad;
	private TextMesh _progressText;
	
	/// <summary>
	/// The limit applies to the distance from the title's start to the artist's end, in the same
	/// units as the transform positions.
	/// </summary>
	private float _maxWidth = 1300;
	
	public virtual void Awake() {
		// The item stays invisible until FinishAnimateIn turns its renderers back on.
		this.enabled = false;
		ChangeRenderer(false);
		
		_bar = transform.Find("progress_bar/bar").gameObject;
		_barQuad = (Quad)_bar.GetComponent(typeof(Quad));
		_mask = transform.Find("progress_bar/mask").gameObject;
		_maskQuad = (Quad)_mask.GetComponent(typeof(Quad));
		
		_progressText = (TextMesh)transform.Find("progress").GetComponent(typeof(TextMesh));
	}

	public virtual void Create(LevelData level) {
		levelData = level;
		
		if(level.color_1 != null) _colorizeText("progress", level.color_1);
		
		_barQuad.colors = new Color[] { level.color_1, level.color_2, level.color_2, level.color_1 };
		
		TextMesh title = (TextMesh)transform.Find("header/title").GetComponent(typeof(TextMesh));
		title.text = level.title.ToLower();
		
		string artist = level.artistName.ToLower();
		float horizontalSpacer = 10;
		
		TextMesh by = (TextMesh)transform.Find("header/by").GetComponent(typeof(TextMesh));
		TextMesh artistText = (TextMesh)transform.Find("header/artist").GetComponent(typeof(TextMesh));
		Bounds titleBounds = title.renderer.bounds;
		Bounds byBounds = by.renderer.bounds;
		
		if(!String.IsNullOrEmpty(artist)) {
			Vector3 byPos = by.transform.position;
			// Places "by" after the title's rendered width plus the spacer, then places the artist
			// after "by" the same way.
			byPos.x = title.transform.position.x + titleBounds.size.x + horizontalSpacer;
			by.transform.position = byPos;
			Vector3 artistPos = artistText.transform.position;
			artistPos.x = by.transform.position.x + byBounds.size.x + horizontalSpacer;
			artistText.transform.position = artistPos;
			
			float distance = 10000000;
			
			artist += ".";
			
			// Drops one character per pass until title start to artist end fits in _maxWidth or
			// nothing is left. The extra "." added first is what the first pass removes, so a name
			// that already fits is shown whole.
			while(distance > _maxWidth && artist.Length > 0) {
				artist = artist.Substring(0, artist.Length - 1);
				
				artistText.text = artist;
				distance = artistText.transform.position.x - title.transform.position.x + artistText.renderer.bounds.size.x;
			}
			
			// The ellipsis is added only when the loop cut part of the name.
			if(artist != level.artistName.ToLower()) {
				artist += "...";
				artistText.text = artist;
			}
		} else {
			// These calls remove the TextMesh components, not their game objects.
			Destroy(by);
			Destroy(artistText);
		}
		
		// Example: 125 seconds gives 125 % 3600 / 60 = 2 minutes and 125 % 60 = 5 seconds, shown
		// as "2:05". Whole hours are dropped, so 3725 seconds also shows "2:05".
		int minutes = (int)level.lengthInSeconds % 3600 / 60;
		int seconds = (int)level.lengthInSeconds % 3600 % 60;
		
		string paddedSeconds = (seconds <= 9) ? "0" + seconds : seconds.ToString();
		
		GameObject timeObj = transform.Find("header/time").gameObject;
		TextMesh time = (TextMesh)timeObj.GetComponent(typeof(TextMesh));
		time.text = minutes + ":" + paddedSeconds;
		
		Bounds timeBounds = time.renderer.bounds;
		
		GameObject parenLeft = transform.Find("header/(").gameObject;
		Vector3 parenPos = parenLeft.transform.position;
		// Keeps the opening parenthesis left of the time text by that text's width plus a fixed
		// gap, so it tracks the text length.
		parenPos.x = timeObj.transform.position.x - timeBounds.size.x - 37;
		parenLeft.transform.position = parenPos;
		
		UpdatePercent(0);
	}

	public virtual void ChangeRenderer(bool isEnabled) {
		Component[] rends = gameObject.GetComponentsInChildren(typeof(Renderer), false);
		
		foreach(Renderer ren in rends)
			ren.enabled = isEnabled;
	}
	
	public virtual void AnimateIn(float delay) {
		// A zero-length tween delayed by delay, used as a timer whose oncomplete calls
		// FinishAnimateIn.
		Hashtable hash = new Hashtable() {
			{"a", 0},
			{"time", 0},
			{"delay", delay},
			{"oncomplete", "FinishAnimateIn"}
		};
		
		iTween.ColorTo(gameObject, hash);
	}
	
	public virtual void FinishAnimateIn() {
		float animateTime = 2f;
		float progress = PlayerPrefs.GetFloat(levelData.title);
		
		// The level counts as new only when no progress is stored and no "_played" flag is set for
		// its title; -1 makes UpdatePercent show "NEW!".
		if(progress <= 0 && PlayerPrefs.GetInt(levelData.title + "_played") == 0) {
			UpdatePercent(-1);
		} else {
			Hashtable hash = new Hashtable() {
				{"from", 0},
				{"to", progress},
				{"onupdate", "UpdatePercent"},
				{"time", animateTime}
			};
			
			iTween.ValueTo(gameObject, hash);
		}
		
		Hashtable table = new Hashtable() {
			{"a", 1},
			{"time", animateTime}
		};
		
		iTween.ColorTo(gameObject, table);
		ChangeRenderer(true);
	}
	
	public virtual void Destroy() {
		Destroy(this.gameObject);
	}
	
	public virtual void RemoveProgress() {
		TextMesh prog = (TextMesh)transform.Find("progress").GetComponent(typeof(TextMesh));
		prog.renderer.enabled = false;
	}
	
	/// <summary>
	/// iTween passes in the onCompleteParams table. Swapping start and end for the next tween makes
	/// the bar run 1 to 0, then 0 to 1, and so on.
	/// </summary>
	public virtual void ResetLoopProgress(Hashtable value) {
		float start = Convert.ToSingle(value["start"]);
		float end = Convert.ToSingle(value["end"]);
		
		Hashtable hash = new Hashtable() {
			{"from", start},
			{"to", end},
			{"onupdate", "UpdatePercent"},
			{"speed", loopSpeed},
			{"onComplete", "ResetLoopProgress"},
			{"onCompleteParams", new Hash() {
				{"start", end},
				{"end", start}
			}}
		};
		
		iTween.ValueTo(gameObject, hash);
	}
	
	public virtual void LoopProgress() {
		// If _percent is -1, the early tween values below zero go through the "NEW!" branch of
		// UpdatePercent.
		Hashtable hash = new Hashtable() {
			{"from", _percent},
			{"to", 1},
			{"onupdate", "UpdatePercent"},
			{"speed", loopSpeed},
			{"onComplete", "ResetLoopProgress"},
			{"onCompleteParams", new Hash() {
				{"start", 1},
				{"end", 0}
			}}
		};
		
		iTween.ValueTo(gameObject, hash);
	}
	
	public virtual void UpdatePercent(float percent) {
		// A negative value changes only the text; the bar keeps its last size.
		if(percent < 0) {
			_percent = percent;
			
			_progressText.text = "NEW!";
		} else {
			percent = Mathf.Clamp(percent, 0f, 1f);
			
			// Example: at 0.25 the mask is 75% of the bar's width and sits at local x 853 * 0.25 =
			// 213.25, and the text reads "25%".
			_maskQuad.size = new Vector2(_barQuad.size.x * (1 - percent), _maskQuad.size.y);
			
			float barPos = 853 * percent;
			Vector3 maskPos = _mask.transform.localPosition;
			maskPos.x = barPos;
			_mask.transform.localPosition = maskPos;
			
			_progressText.text = Mathf.Round(percent * 100) + "%";
			
			_percent = percent;
		}
	}
	
	private void _colorizeText(string objectPath, Color color) {
		transform.Find(objectPath).gameObject.renderer.material.SetColor("_Color", color);
	}
}
