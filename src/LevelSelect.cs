/*
 * Builds a vertically scrolling list of levels and handles drag scrolling and tap selection on it.
 * Init takes the groups from Levels, lays out a difficulty heading before each non-null group and
 * one item per level, stores their colliders and places the link object after the last row. Update
 * turns drag movement into a target Y through _calcMovementPercent and _updatePositionY, then
 * eases the transform toward that target every frame. A release with little movement is raycast
 * through _checkHits, and any hit goes to _loadLevel. Choosing a level sets _isActive to false,
 * which stops all further input and scrolling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelSelect : MonoBehaviour
{
	public GameObject itemPrefab;
	public GameObject menuMusicPrefab;
	public GameObject itemCrossbarPrefab;
	public GameObject difficultyPrefab;
	public GameObject bandcampCTA;
	public Kickstarter kickstarterCTA;

	private Collider[] _itemColliders;
	/// <summary>
	/// Vertical step between rows; a heading together with its gap also uses one full step.
	/// </summary>
	private float _spacing = 340f;
	private float _positionYMax;
	/// <summary>
	/// Fraction of the remaining distance to _positionY covered each frame.
	/// </summary>
	private float _accel = 0.12f;
	private float _positionY;
	/// <summary>
	/// A drag across the full screen height moves the target by 0.7 of _positionYMax.
	/// </summary>
	private float _percentMax = 0.7f;
	[System.NonSerialized]
	static public bool loaded;
	[System.NonSerialized]
	static private bool _reset = true;
	private float _pressDistance = 8;
	private float _activeTouchY;
	private float _initialTouchY;
	private bool _isTracking;
	private bool _isActive = true;
	private MenuMusic _menuMusic;
	private Sfx _scrollSound;

	public virtual void Awake()
	{
		loaded = true;
		Init();
	}

	public virtual void Init()
	{
		CheckMenuMusic();

		_scrollSound = SfxManager.instance.CreateSound("ScrollClick");

		Levels levels = Levels.GetInstance();
		List<LevelData>[] sorted = levels.sortedLevels;
		int itemLength = 0;
		foreach (List<LevelData> levelList in sorted) {
			if (levelList != null) itemLength += levelList.Count;
		}

		Vector3 position = itemPrefab.transform.position;
		position.z = 0;
		// One extra slot holds the link collider, which is stored last.
		_itemColliders = new Collider[itemLength+1];
		int index = 0;
		
		for (int i = 0; i < sorted.Length; i++) {
			// The difficulty is picked by index from the enum's declared values, so the order of
			// sortedLevels must match the enum.
			LEVEL_DIFFICULTY diff = (LEVEL_DIFFICULTY)Enum.GetValues(typeof(LEVEL_DIFFICULTY)).GetValue(i);
			List<LevelData> group = sorted[i];
			
			if(group != null) {
				// The heading sits half a step below the previous row, and the first item sits two
				// thirds of a step below the heading. Starting at y=0, the heading is at -170 and
				// the first item at about -396.7.
				position.y -= _spacing/2;
				GameObject difficulty = (GameObject)Instantiate(difficultyPrefab, position, difficultyPrefab.transform.rotation);
				difficulty.transform.parent = transform;
				Vector3 difficultyPosition = difficulty.transform.position;
				difficultyPosition.x = 0;
				difficulty.transform.position = difficultyPosition;
				HudDifficulty heading = (HudDifficulty)difficulty.GetComponent(typeof(HudDifficulty));
				heading.difficulty = diff;
				position.y -= _spacing/3 * 2;

				foreach(LevelData level in group) {
					GameObject go = (GameObject)Instantiate(itemPrefab, position, itemPrefab.transform.rotation);
					go.transform.parent = transform;
					LevelSelectItem item = (LevelSelectItem)go.GetComponent(typeof(LevelSelectItem));
					item.Create(level);
					// Staggers the entrance by overall index, so the fifth item starts after 0.8s.
					item.AnimateIn(0.2f * index);
					Collider col = go.collider;
					_itemColliders[index] = col;
					position.y -= _spacing;
					index++;
				}
			}
		}
		position.y -= _spacing;
		Vector3 ctaPosition = bandcampCTA.transform.localPosition;
		ctaPosition.y = position.y;
		bandcampCTA.transform.localPosition = ctaPosition;
		_itemColliders[_itemColliders.Length-1] = bandcampCTA.collider;

		// Scroll limit from the item count, e.g. 10 levels gives 340*17-125 = 5655.
		_positionYMax = _spacing * ((index+2)+5) - 125;
	}

	public virtual void CheckMenuMusic()
	{
		GameObject musicObj = GameObject.Find("/MenuMusic");
		
		if(musicObj == null) {
			musicObj = (GameObject)Instantiate(menuMusicPrefab, menuMusicPrefab.transform.position, menuMusicPrefab.transform.rotation);
		}

		_menuMusic = musicObj.GetComponent(typeof(MenuMusic)) as MenuMusic;
	}

	public virtual void Update()
	{
		if(_isActive == true)
		{
			Collider col = null;
			if(Application.isEditor) {
				if(Input.GetButtonDown("Fire1")) {
					// _activeTouchY keeps where the press started, for the tap test.
					// _initialTouchY moves every frame as the drag reference.
					_initialTouchY = _activeTouchY = Input.mousePosition.y;
					_isTracking = true;
				} else if (Input.GetButtonUp("Fire1")) {
					_isTracking = false;
					// In the editor a release counts as a tap only if the mouse Y equals the press
					// Y exactly.
					if(_activeTouchY == Input.mousePosition.y) col = _checkHits(Input.mousePosition);
					if(col != null) _loadLevel(col);
				}

				if(Input.GetButton("Fire1") && _isTracking == true) {
					_positionY = _updatePositionY(_calcMovementPercent(_initialTouchY, Input.mousePosition.y));
					_initialTouchY = Input.mousePosition.y;
					StartCoroutine(_scrollSound.PlaySound());
				}
			} else if(Input.touchCount > 0) {
				Touch touch = Input.touches[0];

				if(touch.phase == TouchPhase.Began){
					_initialTouchY = _activeTouchY = touch.position.y;
					_isTracking = true;
				} else if (touch.phase == TouchPhase.Canceled) {
					_isTracking = false;
				} else if (touch.phase == TouchPhase.Ended) {
					_isTracking = false;
				}

				// Reached after Ended or Canceled, so a cancelled touch is also hit-tested if it
				// moved no more than _pressDistance.
				if(!_isTracking) {
					float distance = Mathf.Abs(_activeTouchY - touch.position.y);
					if(distance <= _pressDistance) col = _checkHits(touch.position);
					if(col != null) _loadLevel(col);
				} else {
					_positionY = _updatePositionY(_calcMovementPercent(_initialTouchY, touch.position.y));
					_initialTouchY = touch.position.y;
					StartCoroutine(_scrollSound.PlaySound());
				}
			}

			// Eases toward the target: a gap of 100 moves 12 this frame and 10.56 the next.
			float calcMoveY = _positionY - transform.position.y;
			calcMoveY *= _accel;
			float val = transform.position.y + calcMoveY;
			Vector3 newPosition = transform.position;
			newPosition.y = val;
			transform.position = newPosition;

		}
	}

	private void _loadLevel(Collider col) {
		if(_isActive == true)	{
			// The two link colliders open a URL and leave the list active. Any other collider must
			// carry a LevelSelectItem.
			if(col == bandcampCTA.collider) {
				Tracking.Link("Bandcamp");
				Application.OpenURL("http://musicstore.example/");
			} else if (col == kickstarterCTA.collider) {
				Tracking.Link("Kickstarter");
				Application.OpenURL(kickstarterCTA.url);
			} else {
				_isActive = false;
				LevelSelectItem item = col.gameObject.GetComponent("LevelSelectItem") as LevelSelectItem;
				Levels.GetInstance().currentLevelId = item.levelData.id;
				SfxManager.instance.PlaySound("MenuClick");
				SendMessage("LoadLevel", col.gameObject);
				_menuMusic.FadeOutAndDestroy();
			}
		}
	}

	private Collider _checkHits(Vector2 position) {
		// Presses at or below screen Y 74 are ignored. The first collider in array order hit
		// within 100 units wins.
		if(_isActive == true && position.y > 74) {
			for(int i = 0; i < _itemColliders.Length; i++) {
				Ray ray = Camera.main.ScreenPointToRay(position);
				RaycastHit hit = new RaycastHit();
				Collider col = _itemColliders[i];
				if(col.Raycast(ray, out hit, 100)) {
					Debug.DrawLine(ray.origin, hit.point);
					return col;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// With Screen.height 1000, a drag from 200 to 500 gives a delta of -0.3, scaled to -0.21,
	/// returned as 0.21, so dragging up raises the target.
	/// </summary>
	private float _calcMovementPercent(float initialPosition, float finalPosition) {
		float initialPercent = initialPosition / Screen.height;
		float finalPercent = finalPosition / Screen.height;
		float percentDelta = initialPercent - finalPercent;
		float scaledDelta = _percentMax * percentDelta;
		return scaledDelta * -1;
	}

	/// <summary>
	/// Converts the fraction into world units and clamps the result to the range 0 to
	/// _positionYMax.
	/// </summary>
	private float _updatePositionY(float additionalPercent) {
		float additionalY = _positionYMax * additionalPercent;
		float val = _positionY + additionalY;
		if(val > _positionYMax) val = _positionYMax;
		else if (val < 0) val = 0;
		return val;
	}
}
