/*
 * Builds, joins and resets one placeable piece made of a begin pivot, a tiled middle sprite and an
 * end pivot. The piece is either a rigid bar or, when tagged "Rope", a rope whose middle body
 * slides between two pivot bodies. The caller sets the end positions, then calls
 * updateConstruction to size the piece and build to add colliders. createPivots then hinges each
 * end to a matching BigPivot or to a pooled piece that shares that end, and restore undoes the
 * joints so the piece can be joined again. While the joints exist, Update watches them for drift.
 */
using UnityEngine;

public class Construction : MonoBehaviour {

	/// <summary>
	/// Replaces the inherited name with a plain field; Awake copies the GameObject's name into it.
	/// </summary>
	public string name;
	public float maxLength;
	public float breakForce;
	/// <summary>
	/// World positions of the two ends, compared by exact x and y equality in createPivots and
	/// reused by restore to put the piece back.
	/// </summary>
	public Vector3 beginPivotPos;
	public Vector3 endPivotPos;
	/// <summary>
	/// Rotation last set through Rotate, reapplied by restore.
	/// </summary>
	public Quaternion rotation;
	/// <summary>
	/// Used as the z coordinate when restore repositions the piece or its pivots.
	/// </summary>
	public int zLevel;

	/// <summary>
	/// Measured in pixels for a bar (the tiled sprite width) but in world units for a rope, so each
	/// use divides by pixels per meter only when the piece is not a rope.
	/// </summary>
	public float length;
	public float mass = 0.5f;
	
	GameObject beginPivot;
	tk2dTiledSprite middle;
	DynamicBatcher spriteBatcher;
	GameObject endPivot;
	GlobalVars globalVars;
	Pool pool;
	/// <summary>
	/// The single hinge holding each end. For a bar it sits on this GameObject, and for a rope it
	/// sits on the BeginPivot or EndPivot child.
	/// </summary>
	public HingeJoint _beginPivot;
	public HingeJoint _endPivot;
	/// <summary>
	/// Set once an end has been given a new hinge, so later BigPivot matches skip that end; restore
	/// clears them.
	/// </summary>
	bool isBeginPivot;
	bool isEndPivot;

	/// <summary>
	/// Each sound is picked at random from its array, so each array needs at least one clip.
	/// </summary>
	public AudioClip[] createSound = new AudioClip[1];
	public AudioClip[] removeSound = new AudioClip[1];
	public AudioClip[] breakPivotSound = new AudioClip[1];

	/// <summary>
	/// Caches the shared GlobalVars and Pool from the object named "Scripts" and the three child
	/// parts. Any of these missing makes Awake throw.
	/// </summary>
	void Awake () {
		name = base.name;
		globalVars = GameObject.Find ("Scripts").GetComponent<GlobalVars> ();
		pool= GameObject.Find ("Scripts").GetComponent<Pool> ();
		beginPivot = transform.FindChild ("BeginPivot").gameObject;
		middle = transform.FindChild ("Middle").gameObject.GetComponent<tk2dTiledSprite> ();
        endPivot = transform.FindChild("EndPivot").gameObject;
        spriteBatcher = GetComponent<DynamicBatcher>();
	}
	
	void Start () {
	}

	void Update(){
		// Joints that touch a rope are left out of the drift check because rope ends move freely
		// along the rope's ConfigurableJoints. The begin and end pivots are each checked every
		// frame.
		if (_beginPivot != null && _beginPivot.connectedBody != null && this.tag != "Rope" && _beginPivot.connectedBody.tag != "Rope") {
			// Compares the hinge's anchor with its connected anchor in world space; a hinge that
			// holds keeps these two points together.
			Vector3 anchorPos=transform.TransformPoint (_beginPivot.anchor);
			Vector3 connectedAnchorPos=_beginPivot.connectedBody.transform.TransformPoint(_beginPivot.connectedAnchor);
			// A gap above 0.3 world units counts as a broken joint even if the physics engine has
			// not broken it.
			if(Vector3.Distance (anchorPos,connectedAnchorPos)>0.3f){
				// The joint is destroyed by hand, and OnJointBreak is called directly with 0 only
				// to play the break sound, since a manual destroy does not raise that callback.
				DestroyObject(_beginPivot);
				this.OnJointBreak(0);
			}
		}
		if(_endPivot != null && _endPivot.connectedBody != null && this.tag != "Rope" && _endPivot.connectedBody.tag != "Rope"){
			Vector3 anchorPos=transform.TransformPoint (_endPivot.anchor);
			Vector3 connectedAnchorPos=_endPivot.connectedBody.transform.TransformPoint(_endPivot.connectedAnchor);
			if(Vector3.Distance (anchorPos,connectedAnchorPos)>0.3f){
				DestroyObject(_endPivot);
				this.OnJointBreak(0);
			}
		}
	}

	/// <summary>
	/// distance is the end offset in local world units and pixelDistance the same span in pixels.
	/// Moving EndPivot first keeps the pivot at the tip in both modes.
	/// </summary>
	public void updateConstruction(float distance,float pixelDistance) {
		endPivot.transform.localPosition = new Vector3(distance, 0f, 0f);
		if (this.tag != "Rope") {
			// For a bar the sprite is stretched to pixelDistance and length takes that pixel
			// width, e.g. pixelDistance 200 gives length 200.
			middle.dimensions = new Vector2(pixelDistance, middle.dimensions.y);
			length = middle.dimensions.x;
		} else {
			// A rope has no stretched sprite; its Middle body is centred between the ends and
			// length keeps world units, e.g. distance 3 places Middle at x 1.5.
			transform.Find("Middle").gameObject.transform.localPosition = new Vector3(distance/2, 0f, 0f);
			length = distance;
		}
	}

	/// <summary>
	/// Expects updateConstruction to have set length first, because createCollider sizes everything
	/// from it.
	/// </summary>
	public void build () {
										
		createCollider();
		if (spriteBatcher) {
			spriteBatcher.build();
		}
		if (globalVars.sounds == true) {
			// Random.Range with integer bounds excludes the upper bound, so the index runs from 0
			// to Length minus 1.
			AudioSource.PlayClipAtPoint (createSound [Random.Range (0, createSound.Length)], transform.position);
		}
	}

	/// <summary>
	/// Unity calls this when a joint on this GameObject breaks; Update also calls it by hand. The
	/// parameter hides the breakForce field and is not read.
	/// </summary>
	void OnJointBreak(float breakForce) {
		if (globalVars.sounds == true) {
			AudioSource.PlayClipAtPoint (breakPivotSound [Random.Range(0, breakPivotSound.Length)], transform.position);
		}
	}

	void OnDestroy() {
		if (globalVars.sounds == true) {
		}
	}

	/// <summary>
	/// Adds one box and two sphere colliders, only when no BoxCollider exists yet, so a repeated
	/// call adds nothing.
	/// </summary>
	public void createCollider () {
		if (!this.gameObject.GetComponent<BoxCollider>()) {
			BoxCollider boxColliderConst = this.gameObject.AddComponent<BoxCollider>();
            if (this.tag != "Rope") {
                print(tk2dCamera.Instance.CameraSettings.orthographicPixelsPerMeter);
                // Pixel length becomes world units by dividing by pixels per meter. With length
                // 200 and 100 pixels per meter the box is centred at x 1 with width 2, and the
                // spheres sit at x 0 and x 2 with radius half the sprite height.
                boxColliderConst.center = new Vector3(length / tk2dCamera.Instance.CameraSettings.orthographicPixelsPerMeter / 2, 0, 0);
                boxColliderConst.size = new Vector3(length / tk2dCamera.Instance.CameraSettings.orthographicPixelsPerMeter, middle.dimensions.y / tk2dCamera.Instance.CameraSettings.orthographicPixelsPerMeter, 2f);
                SphereCollider spColliderConstBegin = this.gameObject.AddComponent<SphereCollider>();
                spColliderConstBegin.radius = middle.dimensions.y / tk2dCamera.Instance.CameraSettings.orthographicPixelsPerMeter / 2;
                spColliderConstBegin.center = Vector3.zero;
                SphereCollider spColliderConstEnd = this.gameObject.AddComponent<SphereCollider>();
                spColliderConstEnd.radius = middle.dimensions.y / tk2dCamera.Instance.CameraSettings.orthographicPixelsPerMeter / 2;
                spColliderConstEnd.center = new Vector3(length / tk2dCamera.Instance.CameraSettings.orthographicPixelsPerMeter, 0f, 0f);
            }else { 
                // Rope length is already in world units, so it is used directly; the box height is
                // 32 pixels converted to world units.
                boxColliderConst.center = new Vector3(length/2, 0f, 0f);
                boxColliderConst.size = new Vector3(length, 32f/tk2dCamera.Instance.CameraSettings.orthographicPixelsPerMeter, 2f);
                SphereCollider spCollider = this.gameObject.AddComponent<SphereCollider>();
                // Rope end spheres use a fixed radius of 0.33 instead of one taken from the sprite
                // height.
                spCollider.radius = 0.33f;
                spCollider.center = Vector3.zero;
                SphereCollider spCollider2 = this.gameObject.AddComponent<SphereCollider>();
                spCollider2.radius = 0.33f;
                spCollider2.center = new Vector3(length, 0f, 0f);
            }
		}
	}

	/// <summary>
	/// Undoes createCollider. A piece tagged "Rail" keeps its box collider.
	/// </summary>
	public void removeCollider () {
		if (this.gameObject.GetComponent<BoxCollider>() && this.gameObject.tag != "Rail") {
			Destroy(this.gameObject.GetComponent<BoxCollider>());
			if(this.tag == "Prop"){
			}
		}
		// Destroys the first two sphere colliders, the pair createCollider adds.
		SphereCollider[] spColliders = this.gameObject.GetComponents<SphereCollider>();
		if (spColliders.Length > 0) {
			Destroy (spColliders [0]);
			Destroy (spColliders [1]);
		}       
	}

	/// <summary>
	/// Joins this piece to fixed pivots and to pooled pieces that share an end. poolIndex is never
	/// read. beginPivotPos and endPivotPos must already hold the world positions of the ends,
	/// because every match uses exact float equality on x and y.
	/// </summary>
	public void createPivots (int poolIndex) {
        // A rope's Middle body is tied to both pivot bodies by ConfigurableJoints that lock z and
        // tilt but leave spin free. The pivots, not Middle, later receive the hinges.
        if (this.tag == "Rope")
        {
            // Drag 1 damps the sliding middle.
            Rigidbody ropeChildRigidbody = transform.Find("Middle").gameObject.GetComponent<Rigidbody>();
            ropeChildRigidbody.drag = 1;

            ConfigurableJoint ropePivotBegin = transform.Find("Middle").gameObject.AddComponent<ConfigurableJoint>();
            ropePivotBegin.connectedBody = beginPivot.rigidbody;

            // Anchors are set by hand at zero so both joints measure from the centres of Middle
            // and each pivot.
            ropePivotBegin.autoConfigureConnectedAnchor = false;
            ropePivotBegin.anchor = new Vector3(0,0,0);
            ropePivotBegin.connectedAnchor = new Vector3(0,0,0);
           
            ropePivotBegin.secondaryAxis = new Vector3(1,0,0);
            ropePivotBegin.axis = new Vector3(1,0,0);
            ropePivotBegin.xMotion = ConfigurableJointMotion.Limited;
            ropePivotBegin.yMotion = ConfigurableJointMotion.Limited;
            ropePivotBegin.zMotion = ConfigurableJointMotion.Locked;
            ropePivotBegin.angularXMotion = ConfigurableJointMotion.Locked;
            ropePivotBegin.angularYMotion = ConfigurableJointMotion.Locked;
            ropePivotBegin.angularZMotion = ConfigurableJointMotion.Free;
            SoftJointLimit beginLimit = ropePivotBegin.linearLimit;
            // Each side's linear limit is half the rope length, which lets the middle reach either
            // end. The limit applies to xMotion and yMotion, which are Limited.
            beginLimit.limit = this.length/2;
            ropePivotBegin.linearLimit = beginLimit;

            ConfigurableJoint ropePivotEnd = transform.Find("Middle").gameObject.AddComponent<ConfigurableJoint>();
            ropePivotEnd.connectedBody = endPivot.rigidbody;
            ropePivotEnd.autoConfigureConnectedAnchor = false;
            ropePivotEnd.anchor = new Vector3(0, 0, 0);
            ropePivotEnd.connectedAnchor = new Vector3(0, 0, 0);

            ropePivotEnd.secondaryAxis = new Vector3(1, 0, 0);
            ropePivotEnd.axis = new Vector3(1, 0, 0);
            ropePivotEnd.xMotion = ConfigurableJointMotion.Limited;
            ropePivotEnd.yMotion = ConfigurableJointMotion.Limited;
            ropePivotEnd.zMotion = ConfigurableJointMotion.Locked;
            ropePivotEnd.angularXMotion = ConfigurableJointMotion.Locked;
            ropePivotEnd.angularYMotion = ConfigurableJointMotion.Locked;
            ropePivotEnd.angularZMotion = ConfigurableJointMotion.Free;
            SoftJointLimit endLimit = ropePivotEnd.linearLimit;
            endLimit.limit = this.length / 2;
            ropePivotEnd.linearLimit = endLimit;

        }
        else
        {
            if (this.tag == "Prop")
            {
            }
        }
        

        // First pass: fixed pivots tagged "BigPivot". An end is joined to the first pivot whose x
        // and y equal that end's stored position exactly.
        GameObject[] bigPivots = GameObject.FindGameObjectsWithTag("BigPivot");
        int pivotsLength = bigPivots.Length;
        for (int i = 0; i<pivotsLength; i++) {
		    Rigidbody gameObjectConnected = null;
		    // The hinge connects to the pivot's parent body. A pivot without a parent leaves
		    // connectedBody null, which Unity treats as a hinge fixed to the world.
		    if (bigPivots [i].gameObject.transform.parent != null) {
                gameObjectConnected = bigPivots [i].gameObject.transform.parent.rigidbody;
            }

		    // The flag check means only the first matching BigPivot gives this end a hinge.
		    if (!isBeginPivot) {
			    if (beginPivotPos.x == bigPivots[i].transform.position.x) {
				    if(beginPivotPos.y == bigPivots[i].transform.position.y){
					    HingeJoint hj;
					    if(this.tag != "Rope"){
                            hj = this.gameObject.AddComponent<HingeJoint>();
                        }
                        else
                        {
                            hj = beginPivot.AddComponent<HingeJoint>();
                        }
						hj.connectedBody = gameObjectConnected;
						// Hinges to fixed pivots always get breakForce 50, whatever this piece's
						// own breakForce is.
						hj.breakForce = 50f;
						hj.autoConfigureConnectedAnchor = true;
						hj.axis = new Vector3(0,0,1);
						hj.anchor = new Vector3(0, 0, 0);
						_beginPivot = hj;                    
                        
						isBeginPivot = true;
						// The continue keeps one BigPivot from serving both ends of the same
						// piece.
						continue;	
				    }
			    }
		    }

		    if (!isEndPivot) {
			    if (endPivotPos.x == bigPivots[i].transform.position.x) {
				    if(endPivotPos.y == bigPivots[i].transform.position.y){
					    HingeJoint hj;
					    if(this.tag != "Rope"){
						    hj = this.gameObject.AddComponent<HingeJoint>();
						    hj.connectedBody = gameObjectConnected;
						    hj.autoConfigureConnectedAnchor = true;
						    hj.axis = new Vector3(0,0,1);
						    // A bar's own hinge lives on its root, so its end anchor is the far
						    // tip at length over pixels per meter, e.g. 200 pixels at 100 per
						    // meter gives x 2. This reads the camera tagged MainCamera, whereas
						    // createCollider uses tk2dCamera.Instance.
						    hj.anchor = new Vector3(length/GameObject.FindGameObjectWithTag("MainCamera").GetComponent<tk2dCamera>().CameraSettings.orthographicPixelsPerMeter, 0, 0); 
						    hj.breakForce = 50f;
                        }else{
						    hj = endPivot.AddComponent<HingeJoint>();
						    hj.connectedBody = gameObjectConnected;
						    hj.autoConfigureConnectedAnchor = true;
						    hj.axis = new Vector3(0,0,1);
						    hj.anchor = new Vector3(0, 0, 0); 
						    hj.breakForce = 50f;
                        }
					    _endPivot = hj;
					    isEndPivot = true;
				    }
			    }
            }
        }

        // Second pass: every other live piece in the pool. The else-if chain tests begin to begin,
        // begin to end, end to end and end to begin in that order, so each container joins at most
        // one end of this piece.
        for (int i = 0; i<pool.constructionsCount; i++) {
            // The self check keeps a piece from hinging to itself, since it is also in the pool.
            if (pool.constructions[i] != null && pool.constructions[i].GetComponent<Construction>() != this) {
                Construction constContainer = pool.constructions[i].GetComponent<Construction>();
                //beginPivot of the new Construction corresponds to beginning of the container
                if (beginPivotPos.x == constContainer.beginPivotPos.x && beginPivotPos.y == constContainer.beginPivotPos.y) {
					HingeJoint hj = null;
					Rigidbody gameObjectConnected = null;
					if(this._beginPivot == null){									
						// No hinge on this end yet: create one on the root for a bar or on
						// BeginPivot for a rope.
						if (this.tag != "Rope" && constContainer.tag != "Rope") {
							hj = this.gameObject.AddComponent<HingeJoint>();
							gameObjectConnected = constContainer.gameObject.rigidbody;
						} else if (this.tag != "Rope" && constContainer.tag == "Rope") {
							hj = this.gameObject.AddComponent<HingeJoint>();
							// Begin meets begin, so a rope container is reached through its
							// BeginPivot child.
							gameObjectConnected = constContainer.gameObject.transform.Find ("BeginPivot").rigidbody;
						} else if (this.tag == "Rope" && constContainer.tag != "Rope") {
							hj = this.beginPivot.AddComponent<HingeJoint> ();
							gameObjectConnected = constContainer.gameObject.rigidbody;
						} else if (this.tag == "Rope" && constContainer.tag == "Rope") {
							hj = this.beginPivot.AddComponent<HingeJoint> ();
							gameObjectConnected = constContainer.gameObject.transform.Find ("BeginPivot").rigidbody;
						}
						hj.connectedBody = gameObjectConnected;
						hj.autoConfigureConnectedAnchor = true;
						hj.axis = new Vector3(0,0,1);
						hj.anchor = new Vector3(0, 0, 0);
						// A new shared hinge takes the larger breakForce of the two pieces, e.g.
						// 30 and 45 give 45.
						hj.breakForce = Mathf.Max(this.breakForce, constContainer.breakForce);
                        isBeginPivot = true;                                        
                    } else {
						hj = _beginPivot;
						if (this.tag != "Rope" && constContainer.tag != "Rope") {
							gameObjectConnected = constContainer.gameObject.rigidbody;
						} else if (this.tag != "Rope" && constContainer.tag == "Rope") {
							gameObjectConnected = constContainer.gameObject.transform.Find ("BeginPivot").rigidbody;
						} else if (this.tag == "Rope" && constContainer.tag != "Rope") {
							gameObjectConnected = constContainer.gameObject.rigidbody;
						} else if (this.tag == "Rope" && constContainer.tag == "Rope") {
							gameObjectConnected = constContainer.gameObject.transform.Find ("BeginPivot").rigidbody;
						}

						// The end already has a hinge. It keeps its partner unless the container
						// is stronger. A null partner, such as a world-fixed BigPivot, or one
						// tagged "Plane" is never replaced.
						if (_beginPivot.connectedBody != null && _beginPivot.connectedBody.gameObject.tag != "Plane") {
							float breakForceContainer;
							if(	_beginPivot.connectedBody.gameObject.tag == "Rope"){
								// A partner body tagged "Rope" is treated as a rope's pivot child,
								// so its breakForce is read from the Construction on its parent.
								breakForceContainer = _beginPivot.connectedBody.gameObject.transform.parent.gameObject.GetComponent<Construction>().breakForce;
							}else{
								breakForceContainer  = _beginPivot.connectedBody.gameObject.GetComponent<Construction>().breakForce;
							}
								// Only a strictly stronger container takes over the hinge. With a
								// current partner of 30 and a container of 45, the hinge moves to
								// the container with breakForce 45; with equal values it stays.
								if(constContainer.breakForce > breakForceContainer){
									hj.connectedBody = gameObjectConnected;
									hj.breakForce = constContainer.breakForce;
								}
						}
					}
					// Stores whichever hinge now holds the begin end, whether new or reused, so
					// Update and later matches see it.
					_beginPivot = hj;
                                     //beginPivot of the new Construction corresponds to end of the container
				}else if (beginPivotPos.x == constContainer.endPivotPos.x && beginPivotPos.y == constContainer.endPivotPos.y) {

					HingeJoint hj = null;
					Rigidbody gameObjectConnected = null;
					if(this._beginPivot == null){	
						if (this.tag != "Rope" && constContainer.tag != "Rope") {
							hj = this.gameObject.AddComponent<HingeJoint>();
							gameObjectConnected = constContainer.gameObject.rigidbody;
							
						} else if (this.tag != "Rope" && constContainer.tag == "Rope") {
							hj = this.gameObject.AddComponent<HingeJoint>();
							gameObjectConnected = constContainer.gameObject.transform.Find("EndPivot").rigidbody;
							
						} else if (this.tag == "Rope" && constContainer.tag != "Rope") {
							hj = this.beginPivot.AddComponent<HingeJoint>();
							gameObjectConnected = constContainer.gameObject.rigidbody;
							
						} else if (this.tag == "Rope" && constContainer.tag == "Rope") {
							hj = this.beginPivot.AddComponent<HingeJoint>();
							gameObjectConnected = constContainer.gameObject.transform.Find("EndPivot").rigidbody;
							
						}
						hj.connectedBody = gameObjectConnected;
						hj.autoConfigureConnectedAnchor = true;
						hj.axis = new Vector3(0,0,1);
						hj.anchor = new Vector3(0, 0, 0);
						hj.breakForce = Mathf.Max(this.breakForce, constContainer.breakForce);
						isBeginPivot = true;	
					} else {
						hj = _beginPivot;
						if (this.tag != "Rope" && constContainer.tag != "Rope") {
							gameObjectConnected = constContainer.gameObject.rigidbody;
						} else if (this.tag != "Rope" && constContainer.tag == "Rope") {
							gameObjectConnected = constContainer.gameObject.transform.Find("EndPivot").rigidbody;
						} else if (this.tag == "Rope" && constContainer.tag != "Rope") {
							gameObjectConnected = constContainer.gameObject.rigidbody;
						} else if (this.tag == "Rope" && constContainer.tag == "Rope") {
							gameObjectConnected = constContainer.gameObject.transform.Find("EndPivot").rigidbody;
						}
						if (_beginPivot.connectedBody != null && _beginPivot.connectedBody.gameObject.tag != "Plane") {
							float breakForceContainer;
							if(	_beginPivot.connectedBody.gameObject.tag == "Rope"){
								breakForceContainer = _beginPivot.connectedBody.gameObject.transform.parent.gameObject.GetComponent<Construction>().breakForce;
							}else{
								breakForceContainer  = _beginPivot.connectedBody.gameObject.GetComponent<Construction>().breakForce;
							}
								if(constContainer.breakForce > breakForceContainer){
									hj.connectedBody = gameObjectConnected;
									hj.breakForce = constContainer.breakForce;
								}
						}
					}
					_beginPivot = hj;
				} else if (endPivotPos.x == constContainer.endPivotPos.x && endPivotPos.y == constContainer.endPivotPos.y) {
                    
					// Starting from _endPivot lets the reuse branch below change the existing
					// hinge in place.
					HingeJoint hj = _endPivot;
					Rigidbody gameObjectConnected = null;
					if (this._endPivot == null) {						
                        if (this.tag != "Rope" && constContainer.tag != "Rope") {
							hj = this.gameObject.AddComponent<HingeJoint>();
							gameObjectConnected = constContainer.gameObject.rigidbody;							
							// As with the BigPivot end hinge, a bar's end anchor is its pixel
							// length over pixels per meter.
							hj.anchor = new Vector3(length/GameObject.FindGameObjectWithTag("MainCamera").GetComponent<tk2dCamera>().CameraSettings.orthographicPixelsPerMeter, 0, 0); 
						} else if (this.tag != "Rope" && constContainer.tag == "Rope") {
							hj = this.gameObject.AddComponent<HingeJoint>();
							gameObjectConnected = constContainer.gameObject.transform.Find("EndPivot").rigidbody;							
							hj.anchor = new Vector3(length/GameObject.FindGameObjectWithTag("MainCamera").GetComponent<tk2dCamera>().CameraSettings.orthographicPixelsPerMeter, 0, 0); 
						} else if (this.tag == "Rope" && constContainer.tag != "Rope") {
							hj = this.endPivot.AddComponent<HingeJoint>();
							gameObjectConnected = constContainer.gameObject.rigidbody;							
							hj.anchor = new Vector3(0, 0, 0); 
						} else if (this.tag == "Rope" && constContainer.tag == "Rope") {
							hj = this.endPivot.AddComponent<HingeJoint>();
							gameObjectConnected = constContainer.gameObject.transform.Find("EndPivot").rigidbody;							
							hj.anchor = new Vector3(0, 0, 0); 
						}
						hj.connectedBody = gameObjectConnected;
						hj.autoConfigureConnectedAnchor = true;
						hj.axis = new Vector3(0,0,1);
						hj.breakForce = Mathf.Max(this.breakForce, constContainer.breakForce);
						isEndPivot = true;
					} else {
						// The reuse branch resets the anchor every time, even when the partner is
						// not replaced.
						if (this.tag != "Rope" && constContainer.tag != "Rope") {
							gameObjectConnected = constContainer.gameObject.rigidbody;
							hj.anchor = new Vector3(length/GameObject.FindGameObjectWithTag("MainCamera").GetComponent<tk2dCamera>().CameraSettings.orthographicPixelsPerMeter, 0, 0); 
						} else if (this.tag != "Rope" && constContainer.tag == "Rope") {
							gameObjectConnected = constContainer.gameObject.transform.Find("EndPivot").rigidbody;
							hj.anchor = new Vector3(length/GameObject.FindGameObjectWithTag("MainCamera").GetComponent<tk2dCamera>().CameraSettings.orthographicPixelsPerMeter, 0, 0); 
						} else if (this.tag == "Rope" && constContainer.tag != "Rope") {
							gameObjectConnected = constContainer.gameObject.rigidbody;
							hj.anchor = new Vector3(0, 0, 0); 
						} else if (this.tag == "Rope" && constContainer.tag == "Rope") {
							gameObjectConnected = constContainer.gameObject.transform.Find("EndPivot").rigidbody;
							hj.anchor = new Vector3(0, 0, 0); 
						}
						// Same rule as the begin end: keep the current partner unless it is a
						// non-"Plane" piece weaker than this container.
						if (_endPivot.connectedBody != null && _endPivot.connectedBody.gameObject.tag != "Plane") {
							float breakForceContainer;
							if(	_endPivot.connectedBody.gameObject.tag == "Rope"){
								breakForceContainer = _endPivot.connectedBody.gameObject.transform.parent.gameObject.GetComponent<Construction>().breakForce;
							}else{
								breakForceContainer  = _endPivot.connectedBody.gameObject.GetComponent<Construction>().breakForce;
							}
								if(constContainer.breakForce > breakForceContainer){
									hj.connectedBody = gameObjectConnected;
									hj.breakForce = constContainer.breakForce;
								}
						}
					}
					_endPivot = hj;
                //endPivot of the new Construction corresponds to beginning of the container
                } else if (endPivotPos.x == constContainer.beginPivotPos.x && endPivotPos.y == constContainer.beginPivotPos.y) {
					HingeJoint hj = _endPivot;
					Rigidbody gameObjectConnected = null;
					if (this._endPivot == null) {						
						if (this.tag != "Rope" && constContainer.tag != "Rope") {
							hj = this.gameObject.AddComponent<HingeJoint>();
							gameObjectConnected = constContainer.gameObject.rigidbody;							
							hj.anchor = new Vector3(length/GameObject.FindGameObjectWithTag("MainCamera").GetComponent<tk2dCamera>().CameraSettings.orthographicPixelsPerMeter, 0, 0); 
						} else if (this.tag != "Rope" && constContainer.tag == "Rope") {
							hj = this.gameObject.AddComponent<HingeJoint>();
							gameObjectConnected = constContainer.gameObject.transform.Find("BeginPivot").rigidbody;							
							hj.anchor = new Vector3(length/GameObject.FindGameObjectWithTag("MainCamera").GetComponent<tk2dCamera>().CameraSettings.orthographicPixelsPerMeter, 0, 0); 
						} else if (this.tag == "Rope" && constContainer.tag != "Rope") {
							hj = this.endPivot.AddComponent<HingeJoint>();
							gameObjectConnected = constContainer.gameObject.rigidbody;							
							hj.anchor = new Vector3(0, 0, 0); 
						} else if (this.tag == "Rope" && constContainer.tag == "Rope") {
							hj = this.endPivot.AddComponent<HingeJoint>();
							gameObjectConnected = constContainer.gameObject.transform.Find("BeginPivot").rigidbody;							
							hj.anchor = new Vector3(0, 0, 0); 
						}
						hj.connectedBody = gameObjectConnected;
						hj.autoConfigureConnectedAnchor = true;
						hj.axis = new Vector3(0,0,1);
						hj.breakForce = Mathf.Max(this.breakForce, constContainer.breakForce);
						isEndPivot = true;
					} else {
						if (this.tag != "Rope" && constContainer.tag != "Rope") {
							gameObjectConnected = constContainer.gameObject.rigidbody;
							hj.anchor = new Vector3(length/GameObject.FindGameObjectWithTag("MainCamera").GetComponent<tk2dCamera>().CameraSettings.orthographicPixelsPerMeter, 0, 0); 
						} else if (this.tag != "Rope" && constContainer.tag == "Rope") {
							gameObjectConnected = constContainer.gameObject.transform.Find("BeginPivot").rigidbody;
							hj.anchor = new Vector3(length/GameObject.FindGameObjectWithTag("MainCamera").GetComponent<tk2dCamera>().CameraSettings.orthographicPixelsPerMeter, 0, 0); 
						} else if (this.tag == "Rope" && constContainer.tag != "Rope") {
							gameObjectConnected = constContainer.gameObject.rigidbody;
							hj.anchor = new Vector3(0, 0, 0); 
						} else if (this.tag == "Rope" && constContainer.tag == "Rope") {
							gameObjectConnected = constContainer.gameObject.transform.Find("BeginPivot").rigidbody;
							hj.anchor = new Vector3(0, 0, 0); 
						}
						if (_endPivot.connectedBody != null && _endPivot.connectedBody.gameObject.tag != "Plane") {
							float breakForceContainer;
							if(	_endPivot.connectedBody.gameObject.tag == "Rope"){
								breakForceContainer = _endPivot.connectedBody.gameObject.transform.parent.gameObject.GetComponent<Construction>().breakForce;
							}else{
								breakForceContainer  = _endPivot.connectedBody.gameObject.GetComponent<Construction>().breakForce;
							}
								if(constContainer.breakForce > breakForceContainer){
									hj.connectedBody = gameObjectConnected;
									hj.breakForce = constContainer.breakForce;
								}
						}
					}
					_endPivot = hj;
				}
			}
		}
	}

	/// <summary>
	/// Clearing the flags and joint references comes first, because createPivots only matches
	/// BigPivots while the flags are false.
	/// </summary>
	public void restore () {
		isBeginPivot = false;
		isEndPivot = false;
		_beginPivot = null;
		_endPivot = null;
        // Re-adds colliders only when the box is gone; an existing box leaves all colliders as
        // they are.
        this.createCollider();
        if (this.tag != "Rope") {
            Rigidbody constRigidbody = this.gameObject.GetComponent<Rigidbody>();
            constRigidbody.velocity = new Vector3(0f, 0f, 0f);
            constRigidbody.angularVelocity = new Vector3(0f, 0f, 0f);
            constRigidbody.constraints = RigidbodyConstraints.FreezeAll;
            HingeJoint[] hjs = this.gameObject.GetComponents<HingeJoint>();
            for (int j = 0; j < hjs.Length; j++)
            {
                Destroy(hjs[j]);
            }

            // A bar is frozen with zero velocity, loses every hinge on its root and goes back to
            // its begin position at depth zLevel, since its origin is the begin end.
            this.transform.position = new Vector3(this.beginPivotPos.x, this.beginPivotPos.y, this.zLevel);
            this.transform.rotation = this.rotation;
                
        }
        else {
            // A rope is reset part by part: each pivot goes back to its stored end, is frozen and
            // loses its hinges.
            Rigidbody constRigidbodyBegin = this.beginPivot.GetComponent<Rigidbody>();            
            beginPivot.transform.position = new Vector3(this.beginPivotPos.x, this.beginPivotPos.y, this.zLevel);
            beginPivot.transform.rotation = this.rotation;
            constRigidbodyBegin.constraints = RigidbodyConstraints.FreezeAll;
            HingeJoint[] hjsBP = this.beginPivot.GetComponents<HingeJoint>();
            for (int k = 0; k < hjsBP.Length; k++) {
                Destroy(hjsBP[k]);
            }
            Rigidbody constRigidbodyEnd = this.endPivot.GetComponent<Rigidbody>();            
            endPivot.transform.position = new Vector3(this.endPivotPos.x, this.endPivotPos.y, this.zLevel);
            endPivot.transform.rotation = this.rotation;
            constRigidbodyEnd.constraints = RigidbodyConstraints.FreezeAll;
            HingeJoint[] hjsEP = this.endPivot.GetComponents<HingeJoint>();
            for (int k = 0; k < hjsEP.Length; k++)
            {
                Destroy(hjsEP[k]);
            }
            // The Middle-to-pivot ConfigurableJoints from createPivots are removed so a later
            // createPivots can add a fresh pair.
            ConfigurableJoint[] cjs = this.transform.Find("Middle").gameObject.GetComponents<ConfigurableJoint>();
            for (int k = 0; k < cjs.Length; k++)
            {
                Destroy(cjs[k]);
            }
            // Middle returns to the centre of the span. This matches updateConstruction only
            // because a rope's length is in world units.
            this.transform.Find("Middle").gameObject.transform.localPosition = new Vector3(length/2, 0f, 0f);
            this.transform.Find("Middle").gameObject.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        }
        
		
	}

    /// <summary>
    /// Sets an absolute z rotation in degrees, replacing any earlier rotation.
    /// </summary>
    public void Rotate(float angle)
    {
        this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
        // The rotation is saved so restore can put it back.
        this.rotation = transform.rotation;
    }

}
