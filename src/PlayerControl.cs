/*
 * Moves a Rigidbody rider forward at a ramped speed, tilts it to match the ground under it, steers
 * it from input, and runs the grind, balance, hand-plant, big-jump and crash states. The collision
 * callbacks set grounded and start grinds, hand plants or big jumps; those switch the body to
 * kinematic and hand its motion to a spline or to LeanTween tweens. The flags grounded, grinding,
 * balancing, handPlant, bigJump and crashed are shared by Update, FixedUpdate and the collision
 * callbacks, and each one gates the others. Each start method relies on its matching stop method,
 * or on a tween callback, to restore isKinematic, the animation and the camera follower's update
 * type.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.Cameras;


public class PlayerControl : MonoBehaviour 
{
	public float acceleration = 2;
	public float turnSpeed = 120;
	public float maxSpeed = 5;
	/// <summary>
	/// Base value from which ResetScooter derives maxSpeed using speedSkill.
	/// </summary>
	public float originalMaxSpeed = 5;
	public float jumpPower = 50000;
	
	public float speed;
	public float targetSpeed; 
	public float turnDirection;
	public float naturalBrake = .5f;
	public float balanceTiltSpeed = 50;
	
	Rigidbody rb;
	PlayerAnimation pa;
	
	public bool grounded;
	public bool wasGrounded;
	public bool crashed;
	
	public bool grinding;
	public float grindTime;
	public float initialRatioOnGrindPath;
	public bool balancing;
	public float balancingTime;
	/// <summary>
	/// Roll and pitch of the ground under the rider, taken from the latest downward raycast as
	/// Euler angles in 0..360, and reset to 0 when no ground is hit.
	/// </summary>
	float finalZ;
	float finalX;
	
	public bool bigJump;
	public float airTime;
	
	LTSpline grindSpline;
	public bool grindSplineForward;
	
	/// <summary>
	/// Balance tilt, which drifts away from zero over time; the rider crashes once it passes ±100.
	/// </summary>
	public float balancingDirection;
	
	public AutoCam autoCam;
	
	/// <summary>
	/// Counts of quick taps per direction, filled by DetectDoubleTaps and read when landing or
	/// hitting a JumpBox.
	/// </summary>
	public int LeftTapCount;
	public int RightTapCount;
	public int UpTapCount;
	public int DownTapCount;
	public float noTapTime = 0;
	
	public bool handPlant;
	public Vector3 originalPos;
	public Quaternion originalRot;
	
	public GameObject cameraPivot;
	public Vector3 originalCamPivotPos;
	
	public int jumpSkill;
	public int balanceSkill;
	public int spinSkill;
	public int speedSkill;
	
	void Start()
	{
		rb = GetComponent<Rigidbody>();
		pa = GetComponent<PlayerAnimation>();
	}
	
	void Update()
	{
		if(!crashed)
		{
			DetectDoubleTaps();
			
			// Jumping is allowed on the ground, while grinding or planted, and for up to 0.1 s
			// after leaving the ground when not in a big jump.
			if(grounded || grinding || handPlant || (!bigJump && airTime < .1f))
			{
				if(CrossPlatformInputManager.GetButtonDown("Jump") || CrossPlatformInputManager.GetButtonDown("Hand") || CrossPlatformInputManager.GetButtonDown("Foot"))
				{
					// DeltaAngle gives -180..180. For example, finalX 30 gives -30 and jumps,
					// while finalX 300 gives 60 and blocks the jump.
					float angle = Mathf.DeltaAngle(finalX, 0);
					
					if(angle < 60)
					{
						SmallJump();
						
					}
				}
			}
		}
	}
	
	void FixedUpdate()
	{		
		if(!crashed)
		{
			if(grounded)
			{
				if(CrossPlatformInputManager.GetAxis("Vertical") > 0)
				{
					// Pressing forward lifts a positive target below max straight up to max, and
					// lifts a stopped target to half max.
					if(targetSpeed < maxSpeed && targetSpeed > 0) targetSpeed = maxSpeed;
				
					if(targetSpeed <= 0) targetSpeed = maxSpeed/2;
				}
			
				if(CrossPlatformInputManager.GetAxis("Vertical") < -.5f)
				{
					targetSpeed = 0;
				}
			
			
				if(targetSpeed > speed) speed += acceleration * Time.deltaTime;
		
				// Speed drops at twice the rate it rises: with acceleration 2 and a 0.02 s step,
				// it gains 0.04 or loses 0.08 per step.
				if(targetSpeed < speed) speed -= acceleration * Time.deltaTime * 2;
		
				if(speed < 0) speed = 0;
				if(speed > maxSpeed) speed = maxSpeed;
			}else{
				airTime += Time.deltaTime;
			}
		
		
		
		
			if(!grinding && !bigJump && !handPlant)
			{
				rb.MovePosition( rb.position + speed * transform.forward * Time.deltaTime);
			}
		
			// A ray of 1.25 units straight down finds the ground. The rotation built from the hit
			// normal and the rider's right axis supplies the pitch and roll the body should match.
			Ray r = new Ray(transform.position, -transform.up);
		
			RaycastHit hit;  
		
			finalZ = 0;
			finalX = 0;
		
			if (Physics.Raycast (r, out hit, 1.25f))
			{ 
				Quaternion finalRotation = Quaternion.LookRotation(Vector3.Cross(transform.right, hit.normal), hit.normal);
				finalZ = finalRotation.eulerAngles.z;
				finalX = finalRotation.eulerAngles.x;
			}
			
			Quaternion targetRotation = Quaternion.Euler(finalX, rb.rotation.eulerAngles.y, finalZ);
		
			if(!bigJump && grounded)
			{
				if(!balancing)
				{
					// While balancing, the body keeps its current tilt instead of easing toward
					// the ground, which turns at 120 degrees per second.
					rb.rotation = Quaternion.RotateTowards(rb.rotation, targetRotation, 120 * Time.deltaTime);
				}
			}
			
			if(grounded && !grinding && !bigJump && !handPlant)
			{
				float inputHorizontal = CrossPlatformInputManager.GetAxis("Horizontal");
			
				// The sign is kept and the magnitude squared, so an input of 0.5 steers at 0.25
				// and -0.5 at -0.25.
				turnDirection = ((inputHorizontal < 0) ? -1 : 1) * inputHorizontal * inputHorizontal;	

				// Roll also steers. For example, finalZ 350 gives DeltaAngle 10, which adds 10/90
				// ≈ 0.11 to turnDirection.
				rb.rotation = Quaternion.Euler(rb.rotation.eulerAngles + Vector3.up * turnSpeed * Time.deltaTime * (turnDirection + Mathf.DeltaAngle(finalZ, 0)/90*1));
			
			
				if(targetSpeed > 0) targetSpeed -= naturalBrake * Time.deltaTime;
			
			
				// In both branches, the direction times the angle gives an upward force scaled by
				// targetSpeed. With finalX 20 (angle -20), the target grows by 20*8/90 ≈ 1.78 per
				// second. With finalX 340 (angle 20), it shrinks by 20/8/90 ≈ 0.028 per second.
				float angle = Mathf.DeltaAngle(finalX, 0);
				if(angle < 0)
				{
					targetSpeed += -angle * 8 * Time.deltaTime/90;
				
					rb.AddForce(Vector3.down * targetSpeed * angle * 30000 * Time.deltaTime/90);
				}else{
					targetSpeed += -angle / 8 * Time.deltaTime/90;
					rb.AddForce(Vector3.up * targetSpeed * angle * 30000 * Time.deltaTime/90);
				}
				
			}
			
			
			if(grinding)
			{ 
				grindTime += Time.deltaTime;
			
				// The ratio moves speed/distance per second, and speed stays fixed while grinding
				// because grounded is false. For example, distance 10, speed 5 and a start at 0.2
				// reach 0.7 after 1 s.
				float finalRatio = initialRatioOnGrindPath + grindTime / (grindSpline.distance/speed);
				if(!grindSplineForward)
				{
					finalRatio = initialRatioOnGrindPath - grindTime / (grindSpline.distance/speed);
				}
			
				if(finalRatio >= 1 || finalRatio <= 0 ) 
				{ 
					StopGrind();
				}else{
					grindSpline.place( transform, finalRatio ); 
					
					
					if(!grindSplineForward) 
					{ 
						// When the ratio is decreasing, the rider is turned 180° about world up so
						// it faces the way it travels.
						transform.Rotate (Vector3.up, 180, Space.World);
					}
					
					PlaySound("Grind", false, speed/maxSpeed * .5f);
				}
			}
			
			if(balancing)
			{
				balancingTime += Time.deltaTime;
			
				if(balancingDirection > 0)
				{
					// Drift pushes the tilt further from zero in its current direction, 2.3 times
					// faster during a hand plant. With balanceTiltSpeed 50 and no input, a start
					// of 0.05 reaches 100 in about 2 s.
					balancingDirection += ((handPlant)? 2.3f: 1) * balanceTiltSpeed * Time.deltaTime;
				}else{
					balancingDirection -= ((handPlant)? 2.3f: 1) * balanceTiltSpeed * Time.deltaTime;
				}
			
				if(balancingDirection > 100 || balancingDirection < -100)
				{
					Crash();
					return;
				}
			
				CheckBalanceControls();
			
				// Grinds and hand plants never time out here; they end through StopGrind, a jump
				// or a crash.
				if(balancingTime > 3 && !grinding && !handPlant)
				{
					StopBalancing();
				}
			}
		}
		
		// A landing is detected as not grounded on the previous physics step and grounded now.
		if(!crashed && !wasGrounded && grounded)
		{
			// Volume grows with airtime and is capped at 1; 0.5 s in the air gives 0.05.
			PlaySound("Land", false, Mathf.Min(.1f * airTime,1));
			
			// A landing is bad if a trick is still running, or if the rider visual points more
			// than 45° from both the scooter's front and its back while speed exceeds a quarter of
			// max.
			if(pa.trickTime > 0 || (!(Vector3.Angle(pa.scooter.transform.forward, pa.playerVisual.transform.forward)<45) && !(Vector3.Angle(-pa.scooter.transform.forward, pa.playerVisual.transform.forward)<45) && speed > maxSpeed/4))
			{
				
				if(airTime > .2f && !balancing)
				{
					
					Crash();
					
					return;
				}
				
			}

			
			
			
			if(pa.trickTime <= 0 && !balancing)
			{
				pa.Landing();
			}
			
			// A double tap of up or down before a landing after more than 0.3 s of air starts a
			// foot jam or a hang five balance.
			if( pa.trickTime <= 0 && UpTapCount == 2 && airTime > .3f)
			{
				pa.FootJam();
				StartBalancing();
			}
			if( pa.trickTime <= 0 && DownTapCount == 2 && airTime > .3f)
			{
				pa.Hang5();
				StartBalancing();
			}
			
			// Cleared only after the landing checks above, which need this flight's airtime.
			airTime = 0;
		}
		
		if(grounded && !crashed)
		{
			// At full speed the roll sound plays at volume 0.25 and pitch 1.2; at rest it is
			// silent at pitch 0.9.
			transform.FindChild("Audio/Roll").GetComponent<AudioSource>().volume = (speed/maxSpeed) * .25f;
			transform.FindChild("Audio/Roll").GetComponent<AudioSource>().pitch = .9f + (speed/maxSpeed) * .3f;
			
		}else if(crashed || airTime > .1f){
			
			transform.FindChild("Audio/Roll").GetComponent<AudioSource>().volume = 0;
		}
		
		// Stored last so the next step can spot the transition to grounded.
		wasGrounded = grounded;
	}
	
	void OnCollisionEnter (Collision col)
	{
		// Contacts are ignored while in a special state.
		if(!grinding && !bigJump && !handPlant && !crashed)
		{
			if(col.collider.GetComponent<GrindBox>() != null && CrossPlatformInputManager.GetButton("Grind") && speed > maxSpeed/4)
			{
				StartGrind(col.collider.GetComponent<GrindBox>().LTPath, col);
			}
			else if(col.contacts[0].thisCollider.CompareTag("Hitter") && Vector3.Angle(transform.forward, -Vector3.up) > 30)
			{
				
				// The rider hit something with a "Hitter" collider while not facing steeply
				// downward. A hit that is fast and airborne crashes; otherwise both speeds are
				// halved and the rider is turned off the wall.
				if(speed > maxSpeed*2/3 && !grounded)
				{
					//HIT! bail out!
					Crash();
					return;
				}
				
				targetSpeed *= .5f;
				speed *= .5f;
				
				float newAngle = 0;
				
				
				Ray r = new Ray(transform.position, transform.forward);
		
				RaycastHit hit;  
				if (Physics.Raycast (r, out hit, 1.25f))
				{ 
					
					float hitAngle = Vector3.Angle(hit.normal, transform.forward);
					
					// A head-on hit makes hitAngle 180 and newAngle 0; a glancing hitAngle of 150
					// gives 30, so the yaw applied is 60°. The sign flips when the normal points
					// more to the rider's left.
					newAngle = Mathf.DeltaAngle(hitAngle, 180);
					
					if(Vector3.Angle(hit.normal, transform.right) > Vector3.Angle(hit.normal, -transform.right))
					{
						//left
						newAngle = -newAngle;
					}
					
					
					rb.rotation = Quaternion.Euler(rb.rotation.eulerAngles + Vector3.up * newAngle*2);
				}
			}
			else
			{
					
				// Any other contact snaps the body to the last measured ground tilt and counts as
				// ground.
				Quaternion targetRotation = Quaternion.Euler(finalX, rb.rotation.eulerAngles.y, finalZ);
				
				rb.rotation = targetRotation;
				
				grounded = true;
				
			}
			
			if(!grinding && !handPlant)
			{
				if(col.collider.GetComponent<JumpBox>() != null)
				{
					// On a JumpBox, a double tap left or right starts a hand plant, and a
					// mandatory box always launches. Otherwise a launch needs little forward
					// input, more than half max speed, and the pitch check below.
					if(LeftTapCount>=2 || RightTapCount>=2)
					{
						StartHandPlant(col.contacts[0].point);
					}else if(col.collider.GetComponent<JumpBox>().mandatory) { 
						BigJump();
						
					}else if(CrossPlatformInputManager.GetAxis("Vertical") < .3f && Mathf.DeltaAngle(finalX, -90) > -50 && speed > maxSpeed / 2) {
						BigJump();
					}
				}
			}
		}
	}
	

	void OnCollisionStay (Collision col)
	{
		if(!crashed)
		{
			if(!grinding && !handPlant)
			{
				// Set on every physics step of contact; OnCollisionExit clears it, and any contact
				// still going on sets it again.
				grounded = true;
			}
		
			if(col.collider.GetComponent<GrindBox>() != null)
			{
		
				if(!grinding && !handPlant)
				{
					if(CrossPlatformInputManager.GetButton("Grind") && speed > maxSpeed/4)
					{
						StartGrind(col.collider.GetComponent<GrindBox>().LTPath, col);
					}
				}
			}
		
			// While the collider named "StuckHitter" stays in contact, the rider is lifted 0.5
			// units per physics step.
			if(col.contacts[0].thisCollider.gameObject.name == "StuckHitter")
			{
				transform.position += Vector3.up * 0.5f;
			}
		}
	}
	
	
	void StartHandPlant(Vector3 handPlantPos)
	{
		// Same pitch requirement as the non-mandatory big jump.
		if(Mathf.DeltaAngle(finalX, -90) > -50)
		{
			StartBalancing();
		
			// Points the rider's forward axis at world up and holds it there kinematically. The
			// camera follower switches to LateUpdate while physics no longer moves the body.
			Quaternion lookRotation = Quaternion.LookRotation(Vector3.up, Vector3.Cross(transform.right, Vector3.down));
			rb.rotation = lookRotation;
		
			rb.isKinematic = true;
		
			handPlant = true;
			grounded = false;
		
			rb.angularVelocity = Vector3.zero;
			rb.velocity = Vector3.zero;
		
			transform.position = handPlantPos + Vector3.up * 0.1f;
		
			autoCam.m_UpdateType = AbstractTargetFollower.UpdateType.LateUpdate;
		
			if(LeftTapCount >= 2)
			{
				pa.HandPlantLeft();
			}else{
				pa.HandPlantRight();
			}
		}
	}
	
	void StopHandPlant()
	{
		// Lifts the rider 0.2 units and turns its forward axis to point at world down before
		// physics resumes.
		transform.position += transform.up * 0.2f;
		rb.isKinematic = false;
		rb.rotation = Quaternion.LookRotation(Vector3.down, transform.up);
		handPlant = false;
		autoCam.m_UpdateType = AbstractTargetFollower.UpdateType.FixedUpdate;
		
		pa.ResetAnim();
	}
	
	void BigJump()
	{
		ZoomCameraBack();
		
		Quaternion lookRotation = Quaternion.LookRotation(Vector3.up, Vector3.Cross(transform.right, Vector3.down));
		rb.rotation = lookRotation;
		
		rb.isKinematic = true;
		
		bigJump = true;
		grounded = false;
		
		rb.angularVelocity = Vector3.zero;
		rb.velocity = Vector3.up * rb.velocity.magnitude;
		
		rb.MovePosition(rb.position + transform.up * 0.2f);
		
		autoCam.m_UpdateType = AbstractTargetFollower.UpdateType.LateUpdate;
		
		// The flight lasts speed/maxSpeed*(1+jumpSkill/100) seconds and rises
		// speed*(1+jumpSkill/100)*0.4 units. For example, speed 6 = maxSpeed and jumpSkill 20 give
		// 1.2 s and 2.88 units. The 0.3 s flip to face down starts 0.3 s before the end.
		float timer = ((speed/maxSpeed) * 1f * (1 + jumpSkill/100f));
		
		LeanTween.rotate(gameObject ,Quaternion.LookRotation(Vector3.down, transform.up).eulerAngles, 0.3f).setDelay(timer - 0.3f).setEase(LeanTweenType.easeOutSine);
		
		// The completion callback returns the body to physics, the camera to FixedUpdate, and the
		// animation and camera zoom to normal.
		LeanTween.move(gameObject, transform.position + Vector3.up * speed * (1f + jumpSkill/100f) * .4f, timer).setEase(LeanTweenType.easeOutSine).setOnComplete((object success)=>{
			rb.isKinematic = false;
			rb.rotation = Quaternion.LookRotation(Vector3.down, transform.up);
			bigJump = false;
			autoCam.m_UpdateType = AbstractTargetFollower.UpdateType.FixedUpdate;
			pa.ResetAnim();
			
			ZoomCameraOut();
		});
		
		
		PlaySound("Jump", false, .3f);
		
		if(balancing)
		{
			StopBalancing();
		}
	}
	
	void StopGrind()
	{
		// The guard makes repeat calls, such as those from Crash, do nothing when no grind is
		// running.
		if(grinding)
		{
			grinding = false;
			
			StopSound("Grind");
			
			rb.isKinematic = false;
			rb.MovePosition(rb.position + Vector3.up * 0.1f);
			
			pa.ResetAnim();
			StopBalancing();
			
			pa.StopGrind();
		}
	}
	
	void StartGrind(LeanTweenPath ltp, Collision col)
	{
		if(!grinding)
		{
			
			grindSplineForward = true;
			
			
			
			
			grindSpline = new LTSpline(ltp.vec3);
			

			// The rider grinds toward the path's end when it faces closer to the collider's
			// forward axis than to its back.
			if(Vector3.Angle(transform.forward, col.collider.transform.forward) > Vector3.Angle(transform.forward, -col.collider.transform.forward))
			{
				grindSplineForward = false;
			}
			
			initialRatioOnGrindPath = grindSpline.ratioAtPoint(col.contacts[0].point);
			
			// A grind is refused when it would start within 10% of the end it heads toward, for
			// example forward at 0.95.
			if(initialRatioOnGrindPath < .9f && grindSplineForward || !grindSplineForward && initialRatioOnGrindPath > .1f)
			{ 
				grounded = false;
				grinding = true;
				
				rb.isKinematic = true;
				grindTime = 0;
				
				
				pa.Grind();
				StartBalancing();
				
				ZoomCameraIn();
			}
		}
	}
	
	void StartBalancing()
	{
		// The small random start picks which way the tilt drifts.
		balancingDirection = Random.Range(-.1f, .1f);
		balancing = true;
		balancingTime = 0;
	}
	
	void StopBalancing()
	{
		balancing = false;
		
		pa.ResetAnim();
		
		if(handPlant)
		{
			StopHandPlant();
		}
		
		ZoomCameraOut();
		
		// Only balances longer than 0.3 s are reported to the animation, and the time is then
		// cleared.
		if(balancingTime > .3f)
		{
			pa.StopBalancing(balancingTime);
			balancingTime = 0;
		}
	}
	
	void OnCollisionExit (Collision col)
	{
		grounded = false;
	}
	
	void Crash()
	{
		
		StopGrind();
		StopBalancing();
		
		crashed = true;
		
		speed = 0;
		targetSpeed = 0;
		
		balancing = false;
		grinding = false;
		
		// Unfreezes rotation so the body can tumble; the delayed call freezes all three axes again
		// after 3 s and gives control back.
		rb.freezeRotation = false; //Remember to set freezeRot to false!
		
		PlaySound("Land", true);
		PlaySound("Crash", true);
		
		pa.Crash();
		
		LeanTween.delayedCall(3, ()=>{
			crashed = false;
			
			grounded = true;
			
			airTime = 0;
			
			rb.constraints |= RigidbodyConstraints.FreezeRotationX;
			rb.constraints |= RigidbodyConstraints.FreezeRotationY;
			rb.constraints |= RigidbodyConstraints.FreezeRotationZ;
			
			pa.ResetAnim();
		});
	}
	
	void CheckBalanceControls()
	{
		if(CrossPlatformInputManager.GetAxis("Horizontal") != 0)
		{
			// With balanceSkill 20, full stick corrects the tilt by 50*2*0.85*1.2 = 102 per
			// second. That beats the normal 50 per second drift but not the 115 per second drift
			// of a hand plant.
			balancingDirection += CrossPlatformInputManager.GetAxis("Horizontal") * balanceTiltSpeed * 2 * Time.deltaTime * .85f * (1 + balanceSkill/100f);
		}
	}
	
	void SmallJump()
	{	
		if(grinding)
		{
			StopGrind();
		}
	
		if(balancing)
		{
			StopBalancing();
		}
		
		// Nothing launches while a trick animation is still running. A normal launch applies
		// 50000*0.85*1.2 = 51000 with jumpSkill 20.
		if(pa.trickTime <= 0)
		{
			pa.SmallJump();
		
			rb.AddForce(Vector3.up * jumpPower * .85f * (1 + jumpSkill/100f));
		
			PlaySound("Jump", false, .2f);
		}
	}
	
	public void PlaySound(string soundName, bool overlap = true, float volume = 1, float pitch = 1)
	{
		
		// With overlap false, a sound that is already playing is not restarted, but its pitch and
		// volume are still updated.
		if(overlap || !transform.FindChild("Audio/"+soundName).GetComponent<AudioSource>().isPlaying)
		{
			transform.FindChild("Audio/"+soundName).GetComponent<AudioSource>().Play();
		}
		
		transform.FindChild("Audio/"+soundName).GetComponent<AudioSource>().pitch = pitch;
		transform.FindChild("Audio/"+soundName).GetComponent<AudioSource>().volume = volume;
	}
	
	public void StopSound(string soundName)
	{
		transform.FindChild("Audio/"+soundName).GetComponent<AudioSource>().Stop();
	}
	
	public void DetectDoubleTaps()
	{
		// Idle time counts only while both axes are centered. A lone single tap expires after 0.6
		// s idle, and any counts after 1.5 s.
		if(CrossPlatformInputManager.GetAxis("Vertical") == 0 && CrossPlatformInputManager.GetAxis("Horizontal") == 0 )
		{
			noTapTime += Time.deltaTime;
			
			if(noTapTime > .6f)
			{
				if(UpTapCount == 1 || DownTapCount == 1 || RightTapCount == 1 || LeftTapCount == 1)
				{
					UpTapCount = 0;
					DownTapCount = 0;
					RightTapCount = 0;
					LeftTapCount = 0;
					noTapTime = 0;
				}
			}
			
			if(noTapTime > 1.5f)
			{
				UpTapCount = 0;
				DownTapCount = 0;
				RightTapCount = 0;
				LeftTapCount = 0;
				noTapTime = 0;
			}
		}
		
		// A tap is a press of "Move" while the stick leans that way. A down tap also clears the
		// up, right and left counts.
		if(CrossPlatformInputManager.GetAxis("Vertical") > .3f && CrossPlatformInputManager.GetButtonDown("Move"))
		{
			UpTapCount++;
			noTapTime = 0;
		}
		if(CrossPlatformInputManager.GetAxis("Vertical") < -.3f && CrossPlatformInputManager.GetButtonDown("Move"))
		{
			DownTapCount++;
			noTapTime = 0;
			
			UpTapCount = 0;
			RightTapCount = 0;
			LeftTapCount = 0;
		}
		
		
		if(CrossPlatformInputManager.GetAxis("Horizontal") > .1f && CrossPlatformInputManager.GetButtonDown("Move"))
		{
			RightTapCount++;
			noTapTime = 0;
		}
		if(CrossPlatformInputManager.GetAxis("Horizontal") < -.1f && CrossPlatformInputManager.GetButtonDown("Move"))
		{
			LeftTapCount++;
			noTapTime = 0;
		}
		
		
		// Holding a jump, hand or foot button clears all taps, so a tap sequence can't carry
		// across a jump press.
		if(CrossPlatformInputManager.GetButton("Jump") || CrossPlatformInputManager.GetButton("Hand") || CrossPlatformInputManager.GetButton("Foot"))
		{
			LeftTapCount = 0;
			noTapTime = 0;
			UpTapCount = 0;
			DownTapCount = 0;
			RightTapCount = 0;
		}
		
	}
	
	public void ResetScooter()
	{
		transform.position = originalPos;
		transform.rotation = originalRot;
		
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
		
		speed = 0;
		targetSpeed = 0;
		
		pa.ResetAnim();
		
		rb.constraints |= RigidbodyConstraints.FreezeRotationX;
		rb.constraints |= RigidbodyConstraints.FreezeRotationY;
		rb.constraints |= RigidbodyConstraints.FreezeRotationZ;
		
		// Skills come from PlayerPrefs, defaulting to 20. For example, originalMaxSpeed 5 and
		// speedSkill 20 give maxSpeed 5*0.85*1.2 = 5.1.
		speedSkill = PlayerPrefs.GetInt("Speed",20);
		spinSkill = PlayerPrefs.GetInt("Spin",20);
		balanceSkill = PlayerPrefs.GetInt("Balance",20);
		jumpSkill = PlayerPrefs.GetInt("Jump",20);
		
		maxSpeed = originalMaxSpeed * .85f * (1 + speedSkill/100f);
	}
	
	public void ZoomCameraIn()
	{
		// Cancelling first stops an earlier zoom tween from fighting the new one.
		LeanTween.cancel(cameraPivot);
		LeanTween.moveLocal(cameraPivot, new Vector3(0, .7f, 1.1f), .3f).setEase(LeanTweenType.easeOutSine);
	}
	
	public void ZoomCameraOut()
	{
		LeanTween.cancel(cameraPivot);
		LeanTween.moveLocal(cameraPivot, originalCamPivotPos, .7f).setEase(LeanTweenType.easeOutSine);
	}
	
	public void ZoomCameraBack()
	{
		LeanTween.cancel(cameraPivot);
		LeanTween.moveLocal(cameraPivot, new Vector3(0,.7f,-1.1f), .3f).setEase(LeanTweenType.easeOutSine);
	}
}
