using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Rig that orbits and pans the camera. It is meant to sit on a pivot whose first child is the
/// camera. Movement is limited to the terrain footprint, and zoom is limited to _minZoom.._maxZoom
/// on each local axis.
/// </summary>
public class OrbitCamScript : MonoBehaviour
{
	public static OrbitCamScript Instance;
	[SerializeField] private MeshRenderer _terrain;
	private float _zoneWidth;
	private float _zoneDepth;
	[SerializeField] private float _movingSpeed;
	[SerializeField] private float _rotationSpeed;

	//time of smooth cam transition (counts from seconds)
	[SerializeField] private float _animDuration = 1f;

	//zoom
	private float _maxZoom = 100f;
	private float _minZoom = 10f;

	//touch stuff
	private float _touchSense = 50f;
	private float _touchZoomSense = 6f;
	private float _touchBorder = 0.5f;
	private int _touchRotateDistance = 200;

	private Transform _trns;
	private Transform _camTrns; //local camera transform
	private Quaternion _defaultRotation;
	private Vector3 _defaultPosition;
	private Vector3 _defaultCamPosition;

	private List<RotateToCamScript> _subList = new List<RotateToCamScript>();

	//distance between two touches measured last time
	private float _lastDistance;
		
	void Awake ()
	{
		// Only one instance is kept; the last Awake overwrites it.
		Instance = this;
		_trns = transform;
		// The camera must be the first child. Its local offset from this pivot is what Zoom
		// changes.
		_camTrns = _trns.GetChild(0);
		_defaultRotation = _trns.rotation;
		_defaultPosition = _trns.position;
		_defaultCamPosition = _camTrns.localPosition;
		// The terrain bounds are read once here, so later changes to the terrain do not move the
		// pan limits.
		_zoneWidth = _terrain.bounds.size.x;
		_zoneDepth = _terrain.bounds.size.z;
	}
	
	void Update ()
	{
		// Keyboard controls run only in the editor. Every player build uses touch, including
		// desktop builds.
		if (Application.isEditor)
			StandaloneControls();
		else
			TouchControls();
	}

	/// <summary>
	/// Duplicates are ignored, so each sub receives SetRotation only once per rotation step.
	/// </summary>
	public void AddSubmissive(RotateToCamScript sub)
	{
		//prevention fixes synchronization between two scripts when both are awake
		if (_subList.Contains(sub))
			return;
		_subList.Add(sub);
	}

	void StandaloneControls()
	{
		if (UIManagerScript.CamDisabled)
			return;

		//rotate
		if (Input.GetKey(KeyCode.Q))
			Rotate(true);
		else if (Input.GetKey(KeyCode.E))
			Rotate(false);

		//move
		if (Input.GetKey(KeyCode.W))
			Move(_camTrns.forward);
		else if (Input.GetKey(KeyCode.S))
			Move(-_camTrns.forward);
		if (Input.GetKey(KeyCode.A))
			Move(-_camTrns.right);
		else if (Input.GetKey(KeyCode.D))
			Move(_camTrns.right);

		//move forward-backward
		if (Input.GetKey(KeyCode.R))
			Zoom(true);
		else if (Input.GetKey(KeyCode.F))
			Zoom(false);
	}

	void TouchControls()
	{
		if (UIManagerScript.CamDisabled)
			return;
		Touch[] touches = Input.touches;
		// Resetting to 0 outside a two-finger gesture makes the next pinch start a fresh baseline.
		// Seeding it with the current distance makes the first pinch frame give a delta of 0, so
		// that frame does not zoom.
		if (touches.Length != 2)
			_lastDistance = 0f;
		else if (_lastDistance == 0f)
			_lastDistance = Vector3.Distance(touches[0].position, touches[1].position);
		if (touches.Length <= 0)
			return;

		//single touch - translate
		if (touches.Length == 1 && touches[0].phase == TouchPhase.Moved)
		{
			Touch single = touches[0];
			// Moves smaller than _touchBorder pixels are treated as jitter and ignored.
			if (single.deltaPosition.magnitude < _touchBorder)
				return;
			// The screen Y delta becomes the camera's local up axis. Move drops the world Y part,
			// so only the horizontal share pans the rig.
			Vector3 dirVector = _camTrns.rotation // convert from local space to world space
			      * single.deltaPosition
			      * Time.deltaTime * _touchSense
			      * -1; //invert to move camera relative to touch movement
			Move(dirVector);
		}

		//two touches
		else if (touches.Length == 2)
		{
			//both fingers are moving - rotate or zoom
			if (touches.All(t => t.phase == TouchPhase.Moved))
			{
				bool horizontal;//true - both fingers move mostly horizontally / false - both fingers move mostly vertically
					 
				//detect movement direction
				if (Mathf.Abs(touches[0].deltaPosition.x) > Mathf.Abs(touches[0].deltaPosition.y)
				    && Mathf.Abs(touches[1].deltaPosition.x) > Mathf.Abs(touches[1].deltaPosition.y))//horizontal
					horizontal = true;
				else if (Mathf.Abs(touches[0].deltaPosition.x) < Mathf.Abs(touches[0].deltaPosition.y)
				         && Mathf.Abs(touches[1].deltaPosition.x) < Mathf.Abs(touches[1].deltaPosition.y))//vertical
					horizontal = false;
				else
					return;
						
				// Fingers that move in mixed directions returned above, so nothing happens for
				// them.
				if (horizontal)//horizontal movement - zoom or rotation
				{
					//calculate screen Y distance between fingers
					if (Mathf.Abs(touches[0].position.y - touches[1].position.y) < _touchRotateDistance)//zoom
					{
						//calculate touch distance
						float touchDist = Vector3.Distance(touches[0].position, touches[1].position);

						//if touch distance increases
						float scaleDeltaDist = touchDist - _lastDistance;
						if (scaleDeltaDist > 0)
							Zoom(true);//zoom in
						else if (scaleDeltaDist < 0)
							Zoom(false);//zoom out
						// The baseline is updated every frame, so only the direction of change
						// matters. Each frame zooms by a fixed step, whatever the pinch speed.
						_lastDistance = touchDist;
					}
					else//rotation
					{
						//define cam rotation direction
						float maxY = touches.Max(t => t.position.y);
						float minY = touches.Min(t => t.position.y);
						// This branch needs the fingers at least _touchRotateDistance apart in Y,
						// so top and bot are always different touches.
						Touch top = touches.First(t => t.position.y == maxY);
						Touch bot = touches.First(t => t.position.y == minY);

						//top finger moves right, bot moves left
						if (Mathf.Sign(top.deltaPosition.x) > 0
						    && Mathf.Sign(bot.deltaPosition.x) < 0)
							Rotate(true);
						//top finger moves left, bot moves right
						else if (Mathf.Sign(top.deltaPosition.x) < 0
						         && Mathf.Sign(bot.deltaPosition.x) > 0)
							Rotate(false);
					}
				}
				else//vertical movement - zoom or rotation
				{
					//calculate screen X distance between fingers
					if (Mathf.Abs(touches[0].position.x - touches[1].position.x) < _touchRotateDistance)//zoom
					{
						//calculate touch distance
						float touchDist = Vector3.Distance(touches[0].position, touches[1].position);

						//if touches distance increases
						float scaleDeltaDist = touchDist - _lastDistance;
						if (scaleDeltaDist > 0)
							Zoom(true);//zoom in
						else if (scaleDeltaDist < 0)
							Zoom(false);//zoom out
						_lastDistance = touchDist;
					}
					else//rotation
					{
						//define cam rotation direction
						float maxX = touches.Max(t => t.position.x);
						float minX = touches.Min(t => t.position.x);
						Touch right = touches.First(t => t.position.x == maxX);
						Touch left = touches.First(t => t.position.x == minX);

						//left finger moves up, right finger moves down
						if (Mathf.Sign(left.deltaPosition.y) > 0
						    && Mathf.Sign(right.deltaPosition.y) < 0)
							Rotate(true);
						//left finger moves down, right finger moves up
						else if (Mathf.Sign(left.deltaPosition.y) < 0
						         && Mathf.Sign(right.deltaPosition.y) > 0)
							Rotate(false);
					}
				}
			}
		}
	}

	void Zoom(bool positive)
	{
		var v = _camTrns.localPosition;
		//calculate direction and distance
		var zoomVec = Vector3.one
		              * _movingSpeed
		              * Time.deltaTime
		              * (positive ? 1 : -1)//inverse
		              * _touchZoomSense;
		// Zooming in moves x and z toward 0 from below and y toward 0 from above. The camera
		// slides along its diagonal toward the pivot. With a step of 2, (-50, 50, -50) becomes
		// (-48, 48, -48).
		zoomVec.y *= -1;//to move with the same Y direction
		var newVec = v + zoomVec;
		// Each axis is clamped separately, so its distance from the pivot stays between 10 and
		// 100.
		float x = Mathf.Clamp(newVec.x, -_maxZoom, -_minZoom);
		float y = Mathf.Clamp(newVec.y, _minZoom, _maxZoom);
		float z = Mathf.Clamp(newVec.z, -_maxZoom, -_minZoom);
		_camTrns.localPosition = new Vector3(x, y, z);
	}

	void Rotate(bool clockwise)
	{
		float delta = _rotationSpeed * Time.deltaTime * (clockwise ? 1 : -1);
		_trns.Rotate(0, delta, 0);
		RotateSubs();
	}

	void RotateSubs()
	{
		foreach (var sub in _subList)
			sub.SetRotation(_trns.rotation);
	}

	void Move(Vector3 direction)
	{
		//limit
		Vector3 moveVec = direction * _movingSpeed * Time.deltaTime;
		// Panning never changes the rig's height.
		moveVec.y = 0;
		Vector3 newPos = _trns.position + moveVec;
		// The limits are centred on the world origin, not on the terrain's position. A terrain 200
		// wide allows x from -100 to 100.
		newPos.x = Mathf.Clamp(newPos.x, -_zoneWidth / 2, _zoneWidth / 2);
		newPos.z = Mathf.Clamp(newPos.z, -_zoneDepth / 2, _zoneDepth / 2);
		_trns.position = newPos;
	}

	public void ToObject(Transform objTrns)
	{
		// Input stays disabled until the rotation tween completes. All three tweens share
		// _animDuration, so they end together.
		UIManagerScript.CamDisabled = true;
		TweenCallback onComplete = () => { UIManagerScript.CamDisabled = false; };
		//a little lower than center of _objTrns
		Vector3 objPos = objTrns.position;
		// This is a fixed world-space offset of 15 on z. The rig keeps its current height.
		objPos.z += 15;
		objPos.y = _trns.position.y;
		_trns.DORotateQuaternion(_defaultRotation, _animDuration).OnComplete(onComplete);
		_trns.DOMove(objPos, _animDuration);
		_camTrns.DOLocalMove(_defaultCamPosition, _animDuration);
	}

	public void ToDefault()
	{
		UIManagerScript.CamDisabled = true;
		TweenCallback onComplete = () => { UIManagerScript.CamDisabled = false; };//кнопки, тапы и свайпы могут взаимодействовать с игровой сценой, только после того как камера возвратиться назад
		_trns.DORotateQuaternion(_defaultRotation, _animDuration).OnComplete(onComplete);
		_trns.DOMove(_defaultPosition, _animDuration);
		_camTrns.DOLocalMove(_defaultCamPosition, _animDuration);
		SoundManager.Instance.PlaySound(SoundManager.SoundName.ButtonClick);
	}
}
