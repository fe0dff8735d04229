/*
 * Turns mouse and touch input on this camera into three gestures: dragging from a pivot to stretch
 * a new construction of the selected build type, dragging elsewhere to pan the camera inside the
 * map bounds, and pinching with two fingers to zoom. Update drives the sequence: a press calls
 * touchDown, which starts a construction when a pivot is near. While the press lasts, touchMoved
 * runs every frame to resize that construction or move the camera. Release calls touchUp, which
 * builds the piece and spends one unit from the level's counter, or in Remove mode deletes a
 * tapped piece and refunds it. The fields carried between these calls hold one gesture's state and
 * are reset at its end.
 */
using UnityEngine;

public class TouchActions : MonoBehaviour {
	public Level level;
	/// <summary>
	/// Count of the current build type still allowed, copied from the level at press time;
	/// touchDown creates nothing when it is zero or less.
	/// </summary>
	private int constrsLimit;

	/// <summary>
	/// Map edge markers: only the x of left and right and the y of top and bottom are read, to
	/// clamp the camera.
	/// </summary>
	public Transform left, top, right, bottom;
	/// <summary>
	/// stepPerSecond scales the pinch delta, and minScale..maxScale is the range ZoomFactor is
	/// clamped to.
	/// </summary>
	public float stepPerSecond, minScale, maxScale;

	public float lastDistance;
	private GlobalVars globalVars;
	private Plane plane;
	private GameObject[] bigPivots, pivots;
	/// <summary>
	/// Grid-snapped pivot the current drag started from, or (0,0,-100) when none was near; that
	/// sentinel is what lets touchMoved pan instead of build.
	/// </summary>
	private Vector3 touchPivotPos;
	private GameObject beginPivot, endPivot;
	private Vector3 cameraBeginPos;
	private Pool pool;
	private Constructions constructions;
	public tk2dCamera aimCamera;
	private Vector3 beginPos, endPos, endPosCam;
	private int angle;
	/// <summary>
	/// World units: pivots are snapped to a grid of gridSize and count as touched within
	/// touchRadius.
	/// </summary>
	private float gridSize = 1f, touchRadius = 0.5f;
	public float removeRadius = 0.25f;
	private GameObject construction;
	private Construction cOptions;
	private int touchCount;
	/// <summary>
	/// mDown marks a press that began off the GUI; zoom is set while two or more fingers are down;
	/// moveCamera records that this gesture panned or zoomed, which blocks a removal on release.
	/// </summary>
	private bool mDown, zoom, moveCamera;
	public bool mouse = true;

	void Awake () {
		globalVars = GameObject.Find ("Scripts").GetComponent<GlobalVars> ();
		pool = GameObject.Find ("Scripts").GetComponent<Pool> ();
		constructions = GameObject.Find ("Scripts").GetComponent<Constructions> ();
		bigPivots = GameObject.FindGameObjectsWithTag ("BigPivot");
	}

	void Update () {
		// Zoom turns on with two fingers and off only when all are lifted, so dropping to one
		// finger mid-pinch does not start a pan.
		if (Input.touches.Length >= 2) {
			zoom = true;
		} else if (Input.touches.Length == 0) {
			zoom = false;
		}

		// Touch
		if (Input.GetMouseButtonDown(0)) {
			Debug.Log ("mDown");
			// The limit is read from the level at each press, so touchDown sees the count left
			// after earlier builds and removals.
			if (globalVars.buildType == "Rail") {
				constrsLimit = level.rails;
			} else if (globalVars.buildType == "Prop") {
				constrsLimit = level.props;
			} else if (globalVars.buildType == "Rope") {
				constrsLimit = level.ropes;
			}

			touchDown ();
		} else if (Input.GetMouseButtonUp (0) && mDown) {
			Debug.Log ("mUp");
			mDown = false;
			touchUp ();
		}


		if (mDown) 
			touchMoved ();
	}

	//проверка находима ли точка интереса поблизости
	Vector3 nearPivot(Vector3 touchPos) {
		//проверка на близость контрольной точки
		if (bigPivots != null) {
			// Fixed pivots are tried before construction ends, and the first within touchRadius in
			// the XY plane wins; z is ignored and the result is grid-snapped with z set to 0.
			for (int i = 0; i < bigPivots.Length; i++) {
				if (Vector3.Distance (new Vector3(touchPos.x, touchPos.y, 0), new Vector3(bigPivots[i].transform.position.x, bigPivots[i].transform.position.y, 0)) <= touchRadius) {
					return (new Vector3 (Utils.roundToGrid (bigPivots [i].transform.position, gridSize).x, Utils.roundToGrid (bigPivots [i].transform.position, gridSize).y, 0));
				}
			}
		}

		//проверка на близость существующих констукций
		if (pool != null) {
			// Either end of an existing construction also serves as a pivot, so new pieces can
			// join onto built ones; null slots left by removals are skipped.
			for (int i = 0; i < pool.constructions.Count; i++) {
				if (pool.constructions [i] != null) {
					Construction constr = pool.constructions [i].GetComponent<Construction> ();
					Vector3 constrBeginPivot = constr.beginPivotPos;
					Vector3 constrEndPivot = constr.endPivotPos;

					if (Vector3.Distance (new Vector3(touchPos.x, touchPos.y, 0), new Vector3(constrBeginPivot.x, constrBeginPivot.y, 0)) <= touchRadius) {
						return (new Vector3(Utils.roundToGrid (constrBeginPivot, gridSize).x, Utils.roundToGrid (constrBeginPivot, gridSize).y, 0));
					} else if (Vector3.Distance (new Vector3(touchPos.x, touchPos.y, 0), new Vector3(constrEndPivot.x, constrEndPivot.y, 0)) <= touchRadius) {
						return (new Vector3(Utils.roundToGrid (constrEndPivot, gridSize).x, Utils.roundToGrid (constrEndPivot, gridSize).y, 0));
					}
				}
			}
		}
		// Sentinel meaning no pivot; callers compare against this exact value.
		return (new Vector3 (0, 0, -100));
	}

	//обработчик нажатия
	void touchDown() {
		// A ray from the menu camera against the GUI layer: any hit means the press is on a
		// button, so mDown stays false and the gesture is ignored.
		Ray CameraRay = GameObject.Find("GameMenu").camera.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] hits = Physics.RaycastAll(CameraRay, 50, 1 << LayerMask.NameToLayer("GUI"));
		if (hits.Length == 0) {
			mDown = true;

			// With exactly two fingers down the press is taken as a pinch, so no start point or
			// construction is set up.
			if (Input.touches.Length != 2) {
				beginPos = GetComponent<tk2dCamera> ().camera.ScreenToWorldPoint (Input.mousePosition);
				if (globalVars.buildType != "Remove") {
					touchPivotPos = nearPivot (beginPos);

					//если поблизости есть контрольная точка и можно строить констукцию данного типа - создаём её
					if (touchPivotPos != new Vector3 (0, 0, -100) && constrsLimit > 0 && globalVars.levelStart == false) {
						// The prefab is loaded by the build type's name, so each type needs a
						// prefab of that exact name under Resources/Prefabs/Constructions.
						construction = (GameObject)Instantiate (Resources.Load ("Prefabs/Constructions/" + globalVars.buildType, typeof(GameObject)));
						cOptions = construction.GetComponent<Construction> ();
						//выставляем z-index в соответствии со слоем прокси
						construction.transform.position = new Vector3 (touchPivotPos.x, touchPivotPos.y, cOptions.zLevel);

						// The aim camera follows the free end of the construction, starting at the
						// pivot.
						aimCamera.transform.position = new Vector3 (touchPivotPos.x, touchPivotPos.y, -10);
						aimCamera.gameObject.SetActive (true);
					}
				}
			}
		}


	}

	//обработчик движения касания
	void touchMoved() {
		if (!zoom) {
			// World point under the pointer, kept unrounded for panning; endPos is its
			// grid-snapped copy for building.
			endPosCam = GetComponent<tk2dCamera> ().camera.ScreenToWorldPoint (Input.mousePosition);

			//округляем значения до сетки
			endPos = Utils.roundToGrid (endPosCam, gridSize);

			//если касание началось возле контрольной точки - значит добавляем композит от контрольной точки
			if (cOptions != null && globalVars.buildType != "Remove") {
				float length = Vector3.Distance (touchPivotPos, endPos);

				// The clamp applies when the x or y distance to the pointer exceeds maxLength,
				// that is, when the pointer leaves a square of half-width maxLength around the
				// pivot; the end is then moved to where the line from the pivot crosses that
				// square's edge.
				if (cOptions.maxLength < Vector2.Distance (new Vector2 (touchPivotPos.x, 0), new Vector2 (endPos.x, 0)) || cOptions.maxLength < Vector2.Distance (new Vector2 (touchPivotPos.y, 0), new Vector2 (endPos.y, 0))) {
					Vector3 gridBegin = Utils.roundToGrid (touchPivotPos, gridSize);
					Vector3 gridEnd = Utils.roundToGrid (endPos, gridSize);

					// Example with maxLength 3, pivot (0,0) and pointer (5,2): rightSide is
					// (3,1.2), leftSide misses because x=-3 lies outside 0..5, and since the drag
					// goes right endPos becomes (3,1), giving a length of about 3.16.
					Vector3 leftSide = Utils.vectorIntersection (gridBegin, gridEnd, new Vector3 (gridBegin.x - cOptions.maxLength, gridBegin.y - cOptions.maxLength, 0), new Vector3 (gridBegin.x - cOptions.maxLength, gridBegin.y + cOptions.maxLength, 0));
					Vector3 topSide = Utils.vectorIntersection (gridBegin, gridEnd, new Vector3 (gridBegin.x - cOptions.maxLength, gridBegin.y + cOptions.maxLength, 0), new Vector3 (gridBegin.x + cOptions.maxLength, gridBegin.y + cOptions.maxLength, 0));
					Vector3 rightSide = Utils.vectorIntersection (gridBegin, gridEnd, new Vector3 (gridBegin.x + cOptions.maxLength, gridBegin.y + cOptions.maxLength, 0), new Vector3 (gridBegin.x + cOptions.maxLength, gridBegin.y - cOptions.maxLength, 0));
					Vector3 bottomSide = Utils.vectorIntersection (gridBegin, gridEnd, new Vector3 (gridBegin.x - cOptions.maxLength, gridBegin.y - cOptions.maxLength, 0), new Vector3 (gridBegin.x + cOptions.maxLength, gridBegin.y - cOptions.maxLength, 0));

					print(leftSide);
					// A result of (0,0,-1) from vectorIntersection means no crossing on that side.
					// The side the drag leaves through is taken.
					if (leftSide != new Vector3 (0, 0, -1) && gridEnd.x < gridBegin.x) {
						endPos = Utils.roundToGrid (leftSide, gridSize);
					} else if (rightSide != new Vector3 (0, 0, -1) && gridEnd.x > gridBegin.x) {
						endPos = Utils.roundToGrid (rightSide, gridSize);
					} else if (bottomSide != new Vector3 (0, 0, -1) && gridEnd.y < gridBegin.y) {
						endPos = Utils.roundToGrid (bottomSide, gridSize);
					} else if (topSide != new Vector3 (0, 0, -1) && gridEnd.y > gridBegin.y) {
						endPos = Utils.roundToGrid (topSide, gridSize);
					} 
					length = Vector3.Distance (touchPivotPos, endPos);

				}
				aimCamera.transform.position = new Vector3 (endPos.x, endPos.y, -10);
				// Angle in degrees of the snapped pivot-to-end vector, counterclockwise from the
				// +x axis.
				cOptions.Rotate ((Mathf.Atan2 (Utils.roundToGrid (endPos.y, gridSize) - Utils.roundToGrid (touchPivotPos.y, gridSize), Utils.roundToGrid (endPos.x, gridSize) - Utils.roundToGrid (touchPivotPos.x, gridSize)) * 180 / Mathf.PI));
				// The second argument converts the world length to pixels with the camera's pixels
				// per meter.
				cOptions.updateConstruction (length, length * GetComponent<tk2dCamera> ().CameraSettings.orthographicPixelsPerMeter);

				//если точка-касание не возле контрольной точки - двигаем карту
			} else if (touchPivotPos == new Vector3 (0, 0, -100) && Vector3.Distance (beginPos, endPosCam) > 0.1) {
				moveCamera = true;
				cameraBeginPos = gameObject.transform.position;
				// beginPos stays fixed while endPosCam is measured from the camera's current
				// position, so shifting by their difference keeps the world point first pressed
				// under the pointer.
				gameObject.transform.position = cameraBeginPos + (beginPos - endPosCam);

				//границы карты
				float cameraOrthographicSize = GetComponent<tk2dCamera> ().camera.orthographicSize / GetComponent<tk2dCamera> ().CameraSettings.orthographicPixelsPerMeter;
				float cameraOrthographicSizeX = cameraOrthographicSize * (Screen.width / GetComponent<tk2dCamera> ().CameraSettings.orthographicPixelsPerMeter) / (Screen.height / GetComponent<tk2dCamera> ().CameraSettings.orthographicPixelsPerMeter);
				float minX = left.position.x + (cameraOrthographicSizeX/(2f * GetComponent<tk2dCamera> ().ZoomFactor));
				float maxX = right.position.x - (cameraOrthographicSizeX/(2f * GetComponent<tk2dCamera> ().ZoomFactor));
				float minY = bottom.position.y + (cameraOrthographicSize/(2f*GetComponent<tk2dCamera> ().ZoomFactor));
				float maxY = top.position.y - (cameraOrthographicSize/(2f*GetComponent<tk2dCamera> ().ZoomFactor));
				Vector3 boundsVector = gameObject.transform.position;
				boundsVector.x = Mathf.Clamp (boundsVector.x, minX, maxX);
				boundsVector.y = Mathf.Clamp (boundsVector.y, minY, maxY);
				gameObject.transform.position = boundsVector;
			} 
		} else if (Input.touches.Length == 2 && cOptions == null) {
			moveCamera = true;
			Touch[] touches = Input.touches;
			var touchDeltaMag = (touches[1].position - touches[0].position).magnitude;
			// Finger distance in the previous frame, rebuilt by subtracting each touch's
			// deltaPosition.
			var prevTouchDeltaMag = (touches[1].position - touches[1].deltaPosition - (touches[0].position - touches[0].deltaPosition)).magnitude;
			// A positive delta means the fingers moved apart over this frame.
			var deltaMagnitude = touchDeltaMag - prevTouchDeltaMag;

			// Pixel spread scaled by stepPerSecond and frame time: a spread of 50 px,
			// stepPerSecond 1 and a 0.02 s frame raise ZoomFactor by 0.02 before clamping.
			GetComponent<tk2dCamera> ().ZoomFactor += deltaMagnitude * stepPerSecond * Time.deltaTime/50;
			GetComponent<tk2dCamera> ().ZoomFactor = Mathf.Clamp (GetComponent<tk2dCamera> ().ZoomFactor, minScale, maxScale);

			// Bounds are reapplied because a new zoom changes how far the camera may go.
			float cameraOrthographicSize = GetComponent<tk2dCamera> ().camera.orthographicSize / GetComponent<tk2dCamera> ().CameraSettings.orthographicPixelsPerMeter;
			float cameraOrthographicSizeX = cameraOrthographicSize * (Screen.width / GetComponent<tk2dCamera> ().CameraSettings.orthographicPixelsPerMeter) / (Screen.height / GetComponent<tk2dCamera> ().CameraSettings.orthographicPixelsPerMeter);
			float minX = left.position.x + (cameraOrthographicSizeX/(2f * GetComponent<tk2dCamera> ().ZoomFactor));
			float maxX = right.position.x - (cameraOrthographicSizeX/(2f * GetComponent<tk2dCamera> ().ZoomFactor));
			float minY = bottom.position.y + (cameraOrthographicSize/(2f*GetComponent<tk2dCamera> ().ZoomFactor));
			float maxY = top.position.y - (cameraOrthographicSize/(2f*GetComponent<tk2dCamera> ().ZoomFactor));
			Vector3 boundsVector = gameObject.transform.position;
			boundsVector.x = Mathf.Clamp (boundsVector.x, minX, maxX);
			boundsVector.y = Mathf.Clamp (boundsVector.y, minY, maxY);
			gameObject.transform.position = boundsVector;
		}
	}

	//обработчик отпускания
	void touchUp() {

		// The GUI hit test is repeated at release so a tap ending on a button does not remove a
		// piece.
		Ray CameraRay = GameObject.Find("GameMenu").camera.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] hits = Physics.RaycastAll(CameraRay, 50, 1 << LayerMask.NameToLayer("GUI"));


		if (Input.GetMouseButton (0) == false) {
			//если включён режим постройки
			if (globalVars.buildType != "Remove") {
				aimCamera.gameObject.SetActive (false);

				// A piece is kept only with a positive length; its pivots are written first so
				// later nearPivot calls can snap to its ends.
				if (cOptions && cOptions.length > 0) {
					cOptions.beginPivotPos = touchPivotPos;
					cOptions.endPivotPos = endPos;

					// A duplicate is destroyed without spending; otherwise the piece is built,
					// registered in the pool, and one unit of its type is spent and shown.
					if (pool.isDuplicateConstruction (construction)) {
						Destroy (construction);
					} else {
						cOptions.build ();
						pool.addConstruction (construction);
						if (globalVars.buildType == "Rail") {
							level.rails -= 1;
							level.railText.text = level.rails.ToString ();
						}
						else if (globalVars.buildType == "Prop") {
							level.props -= 1;
							level.propText.text = level.props.ToString ();
						}
						else if (globalVars.buildType == "Rope") {
							level.ropes -= 1;
							level.ropeText.text = level.ropes.ToString ();
						}
					}
				}

				// A zero-length piece, such as a press and release at the pivot, is discarded.
				if (cOptions && cOptions.length == 0) {
					Destroy (construction);
				}
				construction = null;
				cOptions = null;


				//если включён режим удаления
			} else if (!globalVars.levelStart) {
				if (hits.Length == 0) {
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					// A sphere of removeRadius is cast along the main camera's ray, so a tap near
					// a thin piece still hits it.
					RaycastHit[] spheres = Physics.SphereCastAll (ray, removeRadius);
					// The hits come in no set order, so the first hit that is a piece is the tapped
					// one. It is removed only when the gesture was not a pan, so a drag never removes
					// a piece.
					int tapped = System.Array.FindIndex (spheres, s => pool.constructions.ContainsValue (s.transform.gameObject));
					// The matched piece refunds one unit to the counter named by its tag, is
					// destroyed, and its pool slot is set to null, which nearPivot skips.
					for (int i = 0; i < pool.constructionsCount; i++) {
						if (tapped >= 0 && pool.constructions [i] == spheres [tapped].transform.gameObject && !moveCamera) {
							if (pool.constructions [i].tag == "Rail") {
								level.rails += 1;
								level.railText.text = level.rails.ToString ();
							}
							else if (pool.constructions [i].tag == "Prop") {
								level.props += 1;
								level.propText.text = level.props.ToString ();
							}
							else if (pool.constructions [i].tag == "Rope") {
								level.ropes += 1;
								level.ropeText.text = level.ropes.ToString ();
							}
							Destroy (pool.constructions [i]);
							pool.constructions [i] = null;
						}
					}
				}
			}
		}

		// Per-gesture state is reset on every release, restoring the no-pivot sentinel for the
		// next press.
		construction = null;
		cOptions = null;
		moveCamera = false;
		touchPivotPos = new Vector3(0,0,-100);
	}
}
