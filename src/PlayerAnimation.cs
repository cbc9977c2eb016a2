/*
 * Animates a scooter rider procedurally by reparenting and tweening the shoes, hands, steering,
 * deck and body with LeanTween, and reports each performed trick to TrickControl. The public
 * methods are entry points for trick events, and most of them begin with ResetAnim. ResetAnim
 * cancels running tweens and snaps every part back to its rest parent and pose before the method
 * builds a new pose. The shared trickTime field holds the current trick's length. Update counts it
 * down, holds off steering, spinning and pushing while it is positive, and calls ResetAnim when it
 * expires. Update also reads PlayerControl flags and stick input each frame to steer, spin in the
 * air, push and start air hand tricks.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using System;

public class PlayerAnimation : MonoBehaviour
{
    /// <summary>
    /// Found in Start with FindObjectOfType, so it is whichever active PlayerControl Unity finds in
    /// the scene, not necessarily one on this GameObject. Its crashed, grounded, balancing,
    /// grinding, handPlant, airTime, bigJump, turnDirection and spinSkill values gate the branches
    /// of Update.
    /// </summary>
    PlayerControl pc;
    Rigidbody rb;

    /// <summary>
    /// Animated parts whose parents change during tricks. ResetAnim defines the rest hierarchy:
    /// shoes under playerVisual, hands under steering, steering and humanModel under scooter, and
    /// scooter under playerVisual.
    /// </summary>
    public GameObject scooter,
    steering,
    rightShoe,
    leftShoe;
    /// <summary>
    /// Pivots for whole-deck moves. The whips reparent scooter under tailWhipRotObj and spin that
    /// pivot about local up. Bri puts scooter and steering under briRotObj and rolls it. The local
    /// position of tailWhipRotObj also sets where ResetSteering places the bar.
    /// </summary>
    public Transform tailWhipRotObj,
    briRotObj;
    /// <summary>
    /// humanModel carries the Animator whose crouch and fall bools are set here, and humanModelRag
    /// is the object Crash instantiates as a ragdoll. Hands and shoes each need a Rigidbody and a
    /// BoxCollider, because the reset and crash code toggle both.
    /// </summary>
    public GameObject rightHand,
    leftHand,
    frontWheel,
    backWheel,
    humanModel,
    humanModelRag;
    /// <summary>
    /// Root of the visual hierarchy. Parts move under it when they must stay put while the deck
    /// moves, and shoes and scooter return to it on reset.
    /// </summary>
    public Transform playerVisual;

    /// <summary>
    /// Rest poses captured in Start, local to each part's parent at that moment. ResetFeet writes
    /// them back under playerVisual and ResetHands under steering, so the same pose returns only if
    /// those were the parents at Start. The shoe-out, stall and NoFooter tweens also offset from
    /// these stored values rather than from the current pose.
    /// </summary>
    Vector3 leftShoeOrigPos,
    rightShoeOrigPos;
    Quaternion leftShoeOrigRot,
    rightShoeOrigRot;

    Vector3 leftHandOrigPos,
    rightHandOrigPos;
    Quaternion leftHandOrigRot,
    rightHandOrigRot;


    /// <summary>
    /// Seconds left in the current trick animation. While it is positive, Update skips steering
    /// relaxation, air spin and pushing. When the countdown crosses zero, Update calls ResetAnim
    /// unless the player is grinding or hand planting. Branches set it to their tween length, for
    /// example 0.7 for two 0.35 s ping-pong halves. Grind, stall and hand-plant methods set it to 0
    /// so their pose is held until the next reset.
    /// </summary>
    public float trickTime;

    /// <summary>
    /// Caches components and rest poses. TrickControl and Rigidbody must sit on this same
    /// GameObject, while anim comes from humanModel. This must run before any entry point, because
    /// the reset methods read the cached poses and anim.
    /// </summary>
    void Start()
    {
        tc = GetComponent<TrickControl>();
        rb = GetComponent<Rigidbody>();
        pc = FindObjectOfType<PlayerControl>();
        leftShoeOrigPos = leftShoe.transform.localPosition;
        leftShoeOrigRot = leftShoe.transform.localRotation;
        rightShoeOrigPos = rightShoe.transform.localPosition;
        rightShoeOrigRot = rightShoe.transform.localRotation;
        leftHandOrigPos = leftHand.transform.localPosition;
        leftHandOrigRot = leftHand.transform.localRotation;
        rightHandOrigPos = rightHand.transform.localPosition;
        rightHandOrigRot = rightHand.transform.localRotation;

        anim = humanModel.GetComponent<Animator>();
    }

    TrickControl tc;
    /// <summary>
    /// Time left before the next push may start; see the push step in Update.
    /// </summary>
    float pushDelay = 0;
    public GameObject grindSparks;
    Animator anim;

    private void Update()
    {
        // Move parts back to place
        if (!pc.crashed)
        {
            // While no trick runs, the bar and deck ease toward the steering pose every frame.
            // During a trick the tweens own those transforms, so this step is skipped to avoid
            // fighting them.
            if (trickTime <= 0)
            {
                if (!pc.balancing)
                {
                    // Example: turnDirection 1 targets a bar yaw of 30° and a deck roll of -15°.
                    // RotateTowards moves at most 360° per second, which is 6° per frame at 60
                    // fps, so a full 30° swing settles in 5 frames.
                    Quaternion origRot = Quaternion.Euler(0, pc.turnDirection * 30, 0);
                    steering.transform.localRotation = Quaternion.RotateTowards(steering.transform.localRotation, origRot, 360 * Time.deltaTime);
                    Quaternion origRotScooter = Quaternion.Euler(0, 0, -pc.turnDirection * 15);
                    scooter.transform.localRotation = Quaternion.RotateTowards(scooter.transform.localRotation, origRotScooter, 360 * Time.deltaTime);
                }
            }
            else
            {
                // Counts down only while positive, so the reset fires once, on the first frame the
                // value reaches zero or below. If grinding or handPlant is set on that frame, the
                // reset is skipped for good rather than deferred, and the grind or plant pose
                // stays.
                trickTime -= Time.deltaTime;
                if (trickTime <= 0 && !pc.grinding && !pc.handPlant)
                {
                    ResetAnim();
                }
            }

            // Rotate while jumping
            if (pc.bigJump || (!pc.grounded && pc.airTime > 0.15f))
            {
                // Spins only when no trick tween owns the deck. The shoes are reparented to the
                // scooter first so they turn with it, and the next ResetFeet puts them back under
                // playerVisual.
                if (trickTime <= 0 && !pc.balancing)
                {
                    leftShoe.transform.parent = scooter.transform;
                    rightShoe.transform.parent = scooter.transform;
                    // Yaw added this frame is Horizontal × 720 × deltaTime × 0.85 × (1 +
                    // spinSkill/100). With full right stick, spinSkill 0 and 60 fps, that is 720 ×
                    // 0.85 / 60 = 10.2° per frame, or 612° per second; spinSkill 50 raises it to
                    // 918° per second. Pitch and roll are rewritten from their current Euler
                    // values, so only yaw changes.
                    scooter.transform.localRotation = Quaternion.Euler(scooter.transform.localRotation.eulerAngles.x, scooter.transform.localRotation.eulerAngles.y + CrossPlatformInputManager.GetAxis("Horizontal") * 2 * 360 * Time.deltaTime * 0.85f * (1 + pc.spinSkill / 100f), scooter.transform.localRotation.eulerAngles.z);
                }
            }

            // Push input
            if (pc.grounded && !pc.crashed && trickTime <= 0 && !pc.balancing
            && CrossPlatformInputManager.GetAxis("Vertical") > 0.3f)
            {
                // The delay counts down only on frames where every push condition holds, so
                // releasing forward pauses it rather than clearing it. On the first qualifying
                // frame with pushDelay 0 the push starts at once, and then 1.25 s of qualifying
                // frames must pass before the next one.
                if (pushDelay <= 0)
                {
                    RightShoePush();

                    pushDelay = 1.25f;
                }
                else
                {
                    pushDelay -= Time.deltaTime;
                }
            }

            // Air hand tricks
            if (!pc.grounded || (pc.bigJump && trickTime <= 0))
            {
                // Runs on every airborne frame regardless of trickTime, so a new hand trick can
                // start in the middle of another. Branches that call ResetAnim cancel the old
                // tweens first. On the ground it runs only during a big jump with no active trick.
                AirHandTricks();
            }
        }
    }

    /// <summary>
    /// Picks an air hand trick from a Hand press on this frame, with 0.3 as the stick dead zone.
    /// The first matching branch wins: a neutral stick gives BarSpin, and horizontal is checked
    /// before vertical, so a down-left press gives FingerWhipLeft. Each branch sets trickTime to
    /// 0.7, the length of its tweens, and registers the trick.
    /// </summary>
    public void AirHandTricks()
    {
        if (CrossPlatformInputManager.GetButtonDown("Hand")
        && Mathf.Abs(CrossPlatformInputManager.GetAxis("Vertical")) < 0.3f
        && Mathf.Abs(CrossPlatformInputManager.GetAxis("Horizontal")) < 0.3f)
        {    // BarSpin
            ResetAnim();

            trickTime = 0.7f;

            // The bar turns 360° in 0.35 s. The delayed tween below starts at 0.35 s and turns it
            // -360°, ending at 0.7 s together with trickTime.
            LeanTween.rotateAroundLocal(steering, Vector3.up, 360, 0.35f);

            // Hands leave the steering so the bar spin does not carry them round. Reparenting
            // keeps their world pose, so the offsets below are read in playerVisual's space.
            leftHand.transform.parent = playerVisual.transform;
            rightHand.transform.parent = playerVisual.transform;

            // All targets are computed now from the current pose. The left hand's z goes to z0+0.2
            // in 0.1 s, then at 0.35 s to z0-0.2. Its y targets y0+0.1 in both halves, so it rises
            // only once. The right hand mirrors the z offsets.
            LeanTween.moveLocalZ(leftHand, leftHand.transform.localPosition.z + 0.2f, 0.1f);
            LeanTween.moveLocalY(leftHand, leftHand.transform.localPosition.y + 0.1f, 0.1f);
            LeanTween.rotateLocal(leftHand, new Vector3(0, 45, 0), 0.1f);

            LeanTween.moveLocalZ(rightHand, rightHand.transform.localPosition.z - 0.2f, 0.1f);
            LeanTween.moveLocalY(rightHand, rightHand.transform.localPosition.y + 0.1f, 0.1f);
            LeanTween.rotateLocal(rightHand, new Vector3(0, 45, 0), 0.1f);

            LeanTween.rotateAroundLocal(steering, Vector3.up, -360, 0.35f).setDelay(0.35f);

            LeanTween.moveLocalZ(leftHand, leftHand.transform.localPosition.z - 0.2f, 0.1f).setDelay(0.35f);
            LeanTween.moveLocalY(leftHand, leftHand.transform.localPosition.y + 0.1f, 0.1f).setDelay(0.35f);
            LeanTween.rotateLocal(leftHand, new Vector3(0, -45, 0), 0.1f).setDelay(0.35f);

            LeanTween.moveLocalZ(rightHand, rightHand.transform.localPosition.z + 0.2f, 0.1f).setDelay(0.35f);
            LeanTween.moveLocalY(rightHand, rightHand.transform.localPosition.y + 0.1f, 0.1f).setDelay(0.35f);
            LeanTween.rotateLocal(rightHand, new Vector3(0, -45, 0), 0.1f).setDelay(0.35f);

            // The second argument is 0 for every trick here except Balance, which passes its
            // duration.
            tc.RegisterTrick(Trick.BarSpinBarSpin, 0);
        }
        else if (CrossPlatformInputManager.GetButtonDown("Hand") && CrossPlatformInputManager.GetAxis("Horizontal") < -0.3f)
        {    // FingerWhipLeft
            // Resets first, then crouches via the Animator bool, which ResetHumanModel clears
            // later.
            ResetAnim();
            anim.SetBool("crouch", true);

            trickTime = 0.7f;

            // Steering and body move to playerVisual so they hold still. The deck, now under
            // tailWhipRotObj, spins -360° from 0.3 s to 0.7 s, matching trickTime.
            steering.transform.parent = playerVisual.transform;
            scooter.transform.parent = tailWhipRotObj.transform;
            humanModel.transform.parent = playerVisual.transform;

            // The body leans and shifts for 0.35 s, then ping-pongs back, taking 0.7 s in total.
            LeanTween.rotateLocal(humanModel, new Vector3(0, -45, 0), 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalX(humanModel, 0.15f, 0.35f).setLoopPingPong(1);

            LeanTween.rotateAroundLocal(tailWhipRotObj.gameObject, Vector3.up, -360, 0.4f).setDelay(0.3f);

            FeetJump();

            // The left hand goes onto the deck so it follows the whip, and its absolute targets
            // below are in scooter space. The right branch mirrors this with the other hand and
            // opposite signs.
            leftHand.transform.parent = scooter.transform;

            LeanTween.rotateLocal(rightHand, new Vector3(-45, 0, 0), 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalZ(leftHand, -0.27f, 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalY(leftHand, 0.1f, 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalX(leftHand, 0f, 0.35f).setLoopPingPong(1);
            LeanTween.rotateLocal(leftHand, new Vector3(0, 70, 0), 0.35f).setLoopPingPong(1);

            tc.RegisterTrick(Trick.FingerWhipLeft, 0);
        }
        else if (CrossPlatformInputManager.GetButtonDown("Hand") && CrossPlatformInputManager.GetAxis("Horizontal") > 0.3f)
        {    // FingerWhipRight
            ResetAnim();
            anim.SetBool("crouch", true);

            trickTime = 0.7f;

            steering.transform.parent = playerVisual.transform;
            scooter.transform.parent = tailWhipRotObj.transform;
            humanModel.transform.parent = playerVisual.transform;

            LeanTween.rotateLocal(humanModel, new Vector3(0, 45, 0), 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalX(humanModel, -0.15f, 0.35f).setLoopPingPong(1);

            LeanTween.rotateAroundLocal(tailWhipRotObj.gameObject, Vector3.up, 360, 0.4f).setDelay(0.3f);

            FeetJump();

            rightHand.transform.parent = scooter.transform;

            LeanTween.rotateLocal(leftHand, new Vector3(-45, 0, 0), 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalZ(rightHand, -0.27f, 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalY(rightHand, 0.1f, 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalX(rightHand, 0f, 0.35f).setLoopPingPong(1);
            LeanTween.rotateLocal(rightHand, new Vector3(0, 70, 0), 0.35f).setLoopPingPong(1);

            tc.RegisterTrick(Trick.FingerWhipRight, 0);
        }
        else if (CrossPlatformInputManager.GetButtonDown("Hand") && CrossPlatformInputManager.GetAxis("Vertical") > 0.3f)
        {    // Cannon ball
            // The body drops 0.3 and moves back 0.5, both ping-ponging over 0.7 s. The hands are
            // moved onto the deck, and both shoes swing 1.5 back and return.
            ResetAnim();
            anim.SetBool("crouch", true);

            trickTime = 0.7f;

            LeanTween.moveLocalY(humanModel, -0.3f, 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalZ(humanModel, -0.5f, 0.35f).setLoopPingPong(1);

            leftHand.transform.parent = scooter.transform;
            LeanTween.moveLocalZ(rightHand, 0, 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalY(rightHand, 0.1f, 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalX(rightHand, 0.1f, 0.35f).setLoopPingPong(1);
            LeanTween.rotateLocal(rightHand, new Vector3(0, 70, 0), 0.35f).setLoopPingPong(1);

            rightHand.transform.parent = scooter.transform;
            LeanTween.moveLocalZ(leftHand, 0, 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalY(leftHand, 0.1f, 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalX(leftHand, 0.1f, 0.35f).setLoopPingPong(1);
            LeanTween.rotateLocal(leftHand, new Vector3(0, 70, 0), 0.35f).setLoopPingPong(1);

            LeanTween.moveLocalZ(leftShoe, -1.5f, 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalZ(rightShoe, -1.5f, 0.35f).setLoopPingPong(1);
            LeanTween.rotateLocal(leftShoe, Vector3.down, 0.35f).setLoopPingPong(1);
            LeanTween.rotateLocal(rightShoe, Vector3.down, 0.35f).setLoopPingPong(1);

            tc.RegisterTrick(Trick.CannonBall, 0);
        }
        else if (CrossPlatformInputManager.GetButtonDown("Hand") && CrossPlatformInputManager.GetAxis("Vertical") < -0.3f)
        {
            // Nothing front flip
            trickTime = 0.7f;

            // The deck flips one full turn about local right over 0.7 s while it lifts 0.5 and
            // returns. This branch does not call ResetAnim, and the ShoeOut calls only animate a
            // shoe that has no tween running.
            LeanTween.rotateAroundLocal(scooter, Vector3.right, 360 * 1, 0.7f);
            LeanTween.moveLocalY(scooter, 0.5f, 0.35f).setLoopPingPong(1);

            LeftShoeOut();
            // With 0.25, the right shoe's rise runs from 0.1 s to 0.45 s and back, and its
            // sideways move runs from 0.2 s to 0.45 s and back.
            RightShoeOut(0.25f);

            leftHand.transform.parent = playerVisual.transform;
            rightHand.transform.parent = playerVisual.transform;

            LeanTween.rotateLocal(leftHand, Vector3.up, 0.35f).setLoopPingPong(1).setEase(LeanTweenType.easeInExpo);
            LeanTween.rotateLocal(rightHand, Vector3.up, 0.35f).setLoopPingPong(1).setEase(LeanTweenType.easeInExpo);

            LeanTween.moveLocalZ(leftHand, 0.8f, 0.35f).setLoopPingPong(1).setEase(LeanTweenType.easeInExpo);
            LeanTween.moveLocalZ(rightHand, 0.8f, 0.35f).setLoopPingPong(1).setEase(LeanTweenType.easeInExpo);

            tc.RegisterTrick(Trick.NothingFrontFlip, 0);
        }
    }

    /// <summary>
    /// Turns the limbs from tweened children into free physics bodies and swaps the body for a
    /// ragdoll. trickTime is zeroed so no pending countdown reset pulls the parts back, and Update
    /// skips all animation while crashed. ResetAnim undoes this: it reparents the limbs, makes them
    /// kinematic, disables their colliders and reactivates humanModel.
    /// </summary>
    public void Crash()
    {
        trickTime = 0;

        // Detach limbs
        LeanTween.cancel(leftShoe);
        leftShoe.transform.parent = null;
        leftShoe.GetComponent<Rigidbody>().isKinematic = false;
        leftShoe.GetComponent<BoxCollider>().enabled = true;
        leftShoe.GetComponent<Rigidbody>().AddForce((transform.forward * UnityEngine.Random.Range(2000f, 3000f)) + (Vector3.up * UnityEngine.Random.Range(2000f, 3000f)));
        leftShoe.GetComponent<Rigidbody>().AddRelativeTorque((transform.forward * UnityEngine.Random.Range(2000f, 3000f)) + (Vector3.up * UnityEngine.Random.Range(2000f, 3000f)));

        LeanTween.cancel(rightShoe);
        rightShoe.transform.parent = null;
        rightShoe.GetComponent<Rigidbody>().isKinematic = false;
        rightShoe.GetComponent<BoxCollider>().enabled = true;
        rightShoe.GetComponent<Rigidbody>().AddForce((transform.forward * UnityEngine.Random.Range(2000f, 3000f)) + (Vector3.up * UnityEngine.Random.Range(2000f, 3000f)));
        rightShoe.GetComponent<Rigidbody>().AddRelativeTorque((transform.forward * UnityEngine.Random.Range(2000f, 3000f)) + (Vector3.up * UnityEngine.Random.Range(2000f, 3000f)));

        LeanTween.cancel(leftHand);
        leftHand.transform.parent = null;
        leftHand.GetComponent<Rigidbody>().isKinematic = false;
        leftHand.GetComponent<BoxCollider>().enabled = true;
        leftHand.GetComponent<Rigidbody>().AddForce((transform.forward * UnityEngine.Random.Range(1000f, 2000f)) + (Vector3.up * UnityEngine.Random.Range(2000f, 3000f)));
        leftHand.GetComponent<Rigidbody>().AddRelativeTorque((transform.forward * UnityEngine.Random.Range(2000f, 3000f)) + (Vector3.up * UnityEngine.Random.Range(2000f, 3000f)));

        LeanTween.cancel(rightHand);
        rightHand.transform.parent = null;
        rightHand.GetComponent<Rigidbody>().isKinematic = false;
        rightHand.GetComponent<BoxCollider>().enabled = true;
        rightHand.GetComponent<Rigidbody>().AddForce((transform.forward * UnityEngine.Random.Range(1000f, 2000f)) + (Vector3.up * UnityEngine.Random.Range(2000f, 3000f)));
        rightHand.GetComponent<Rigidbody>().AddRelativeTorque((transform.forward * UnityEngine.Random.Range(2000f, 3000f)) + (Vector3.up * UnityEngine.Random.Range(2000f, 3000f)));

        // Enable ragdoll for human
        var ragDoll = Instantiate(humanModelRag, humanModel.transform.position, humanModel.transform.rotation);
        // Instantiate sets only the root pose, so this recursive pass aligns every bone with the
        // live model. The ragdoll is destroyed after 3 s, and humanModel stays hidden until the
        // next ResetHumanModel.
        ConfigureRagdollPosition(humanModel.transform, ragDoll.transform);
        Destroy(ragDoll, 3);

        humanModel.SetActive(false);
    }

    /// <summary>
    /// Set the rotation and position of each ragdoll part to match that part of the keyframed character.
    /// This method should be called when you activate the ragdoll.
    /// </summary>
    /// <param name="reference">The part of the keyframed character.</param>
    /// <param name="ragdollPart">The part of the ragdoll.</param>
    public void ConfigureRagdollPosition(Transform reference, Transform ragdollPart)
    {
        // Set the rotation and position.
        ragdollPart.position = reference.position;
        ragdollPart.rotation = reference.rotation;

        // Loop through each remaining part and call this method recursively for each pair of parts.
        for (int i = 0; i < reference.childCount; i++)
        {
            // Children are paired by index, so both hierarchies must share child order, and the
            // ragdoll needs at least as many children at every level. GetChild with an
            // out-of-range index raises an error instead of returning null.
            Transform refPart = reference.GetChild(i);
            Transform ragPart = ragdollPart.GetChild(i);

            if (refPart != null && ragPart != null)
            {
                ConfigureRagdollPosition(refPart, ragPart);
            }
        }
    }

    #region FeetAndHandsReset

    /// <summary>
    /// Returns every part to its rest parent and pose. Each sub-reset cancels tweens on its object
    /// before writing the transform; otherwise a running tween would overwrite the pose on the next
    /// frame. trickTime is not touched here.
    /// </summary>
    public void ResetAnim()
    {
        ResetFeet();
        ResetHands();
        ResetScooter();
        ResetSteering();
        ResetHumanModel();
    }

    /// <summary>
    /// Also undoes Crash by reactivating the model, and clears both Animator bools. The body sits
    /// at the deck's local origin.
    /// </summary>
    public void ResetHumanModel()
    {
        humanModel.SetActive(true);
        LeanTween.cancel(humanModel);
        anim.SetBool("crouch", false);
        anim.SetBool("fall", false);
        humanModel.transform.parent = scooter.transform;
        humanModel.transform.localPosition = Vector3.zero;
        humanModel.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    /// <summary>
    /// At rest the hands ride on the steering. They are kinematic with colliders off so they do not
    /// simulate until Crash flips both settings.
    /// </summary>
    public void ResetHands()
    {
        LeanTween.cancel(leftHand);
        LeanTween.cancel(rightHand);
        leftHand.transform.parent = steering.transform;
        leftHand.transform.localPosition = leftHandOrigPos;
        leftHand.transform.localRotation = leftHandOrigRot;
        leftHand.GetComponent<Rigidbody>().isKinematic = true;
        leftHand.GetComponent<BoxCollider>().enabled = false;

        rightHand.transform.parent = steering.transform;
        rightHand.transform.localPosition = rightHandOrigPos;
        rightHand.transform.localRotation = rightHandOrigRot;
        rightHand.GetComponent<Rigidbody>().isKinematic = true;
        rightHand.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// At rest the shoes sit under playerVisual, so deck rotations do not move them unless a trick
    /// reparents them to the scooter.
    /// </summary>
    public void ResetFeet()
    {
        LeanTween.cancel(leftShoe);
        LeanTween.cancel(rightShoe);
        leftShoe.transform.parent = playerVisual.transform;
        leftShoe.transform.localPosition = leftShoeOrigPos;
        leftShoe.transform.localRotation = leftShoeOrigRot;
        leftShoe.GetComponent<Rigidbody>().isKinematic = true;
        leftShoe.GetComponent<BoxCollider>().enabled = false;

        rightShoe.transform.parent = playerVisual.transform;
        rightShoe.transform.localPosition = rightShoeOrigPos;
        rightShoe.transform.localRotation = rightShoeOrigRot;
        rightShoe.GetComponent<Rigidbody>().isKinematic = true;
        rightShoe.GetComponent<BoxCollider>().enabled = false;
    }

    public void ResetScooter()
    {
        LeanTween.cancel(scooter);
        scooter.transform.parent = playerVisual.transform;
        scooter.transform.localPosition = Vector3.zero;
        scooter.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    /// <summary>
    /// The steering returns under the scooter at tailWhipRotObj's local position, so moving that
    /// pivot in the scene also moves the bar's rest position.
    /// </summary>
    public void ResetSteering()
    {
        LeanTween.cancel(steering);
        steering.transform.parent = scooter.transform;
        steering.transform.localRotation = Quaternion.Euler(Vector3.zero);
        steering.transform.localPosition = tailWhipRotObj.localPosition;
    }

    #endregion


    /// <summary>
    /// Starts a trick on a ground jump. ResetAnim runs even when no button was pressed this frame,
    /// which leaves the rider at rest with trickTime unchanged. The first matching branch wins:
    /// Jump with down, left, right; Foot with up, down, right, left; Hand with right, left, up,
    /// down; then neutral Jump, Foot and Hand. Vertical is checked before horizontal for Jump and
    /// Foot, but after it for Hand.
    /// </summary>
    public void SmallJump()
    {
        ResetAnim();

        if (CrossPlatformInputManager.GetButtonDown("Jump") && CrossPlatformInputManager.GetAxis("Vertical") < -0.3f)
        {    // Nollie
            // The nose lifts 45° and rises 0.25 in 0.1 s. The return tweens start at trickTime -
            // 0.1 = 0.3 s and finish at 0.4 s, so changing the 0.4 shifts them too.
            trickTime = 0.4f;

            LeanTween.rotateLocal(scooter, new Vector3(45, 0, 0), 0.1f);
            LeanTween.rotateLocal(scooter, new Vector3(0, 0, 0), 0.1f).setDelay(trickTime - 0.1f);
            LeanTween.moveLocalY(scooter, 0.25f, 0.1f);
            LeanTween.moveLocalY(scooter, 0.0f, 0.1f).setDelay(trickTime - 0.1f);

            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;
            FeetJump();

            tc.RegisterTrick(Trick.Nollie, 0);
        }
        else if (CrossPlatformInputManager.GetButtonDown("Jump") && CrossPlatformInputManager.GetAxis("Horizontal") < -0.3f)
        {    // HeelWhip
            trickTime = 0.7f;

            // Unlike the air whips there is no delay. The deck spins -360° in 0.4 s while bar,
            // body and shoes stay under playerVisual, and the rest of the 0.7 s holds the finished
            // pose.
            steering.transform.parent = playerVisual.transform;
            scooter.transform.parent = tailWhipRotObj.transform;
            humanModel.transform.parent = playerVisual.transform;

            LeanTween.rotateAroundLocal(tailWhipRotObj.gameObject, Vector3.up, -360, 0.4f);

            FeetJump();

            tc.RegisterTrick(Trick.HeelWhip, 0);
        }
        else if (CrossPlatformInputManager.GetButtonDown("Jump") && CrossPlatformInputManager.GetAxis("Horizontal") > 0.3f)
        {    // TailWhip
            trickTime = 0.7f;

            steering.transform.parent = playerVisual.transform;
            scooter.transform.parent = tailWhipRotObj.transform;
            humanModel.transform.parent = playerVisual.transform;

            LeanTween.rotateAroundLocal(tailWhipRotObj.gameObject, Vector3.up, 360, 0.4f);

            FeetJump();

            tc.RegisterTrick(Trick.TailWhip, 0);
        }
        else if (CrossPlatformInputManager.GetButtonDown("Foot") && CrossPlatformInputManager.GetAxis("Vertical") > 0.3f)
        {    // FrontFlip
            trickTime = 0.7f;

            // The shoes ride the deck so they flip with it. The 360° rotation takes 0.7 s, and the
            // 0.35 s ping-pong lift comes back at 0.7 s, matching trickTime. BackFlip below is the
            // same with -360°.
            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;
            LeanTween.rotateAroundLocal(scooter, Vector3.right, 360 * 1, 0.7f);
            LeanTween.moveLocalY(scooter, 0.5f, 0.35f).setLoopPingPong(1);

            FeetJump();

            tc.RegisterTrick(Trick.FrontFlip, 0);
        }
        else if (CrossPlatformInputManager.GetButtonDown("Foot") && CrossPlatformInputManager.GetAxis("Vertical") < -0.3f)
        {    // BackFlip
            trickTime = 0.7f;

            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;
            LeanTween.rotateAroundLocal(scooter, Vector3.right, -360 * 1, 0.7f);
            LeanTween.moveLocalY(scooter, 0.5f, 0.35f).setLoopPingPong(1);

            FeetJump();

            tc.RegisterTrick(Trick.BackFlip, 0);
        }
        else if (CrossPlatformInputManager.GetButtonDown("Foot") && CrossPlatformInputManager.GetAxis("Horizontal") > 0.3f)
        {    // Right360
            trickTime = 0.7f;

            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;
            // Yaw spin of the deck with the shoes riding it; Left360 below turns the other way.
            LeanTween.rotateAroundLocal(scooter, Vector3.up, 360, 0.7f);

            FeetJump();

            tc.RegisterTrick(Trick.Right360, 0);
        }
        else if (CrossPlatformInputManager.GetButtonDown("Foot") && CrossPlatformInputManager.GetAxis("Horizontal") < -0.3f)
        {    // Left360
            trickTime = 0.7f;

            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;
            LeanTween.rotateAroundLocal(scooter, Vector3.up, -360, 0.7f);

            FeetJump();

            tc.RegisterTrick(Trick.Left360, 0);
        }
        else if (CrossPlatformInputManager.GetButtonDown("Hand") && CrossPlatformInputManager.GetAxis("Horizontal") > 0.3f)
        {    // BarSpinRight
            trickTime = 0.7f;

            // The bar spins once over the whole 0.7 s. The hands move to playerVisual and take a
            // one-way 0.1 s pose, which lasts until the expiry reset in Update.
            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;
            LeanTween.rotateAroundLocal(steering, Vector3.up, 360, 0.7f);

            FeetJump();

            leftHand.transform.parent = playerVisual.transform;
            rightHand.transform.parent = playerVisual.transform;

            LeanTween.moveLocalZ(leftHand, leftHand.transform.localPosition.z + 0.2f, 0.1f);
            LeanTween.moveLocalY(leftHand, leftHand.transform.localPosition.y + 0.1f, 0.1f);
            LeanTween.rotateLocal(leftHand, new Vector3(0, 45, 0), 0.1f);

            LeanTween.moveLocalZ(rightHand, rightHand.transform.localPosition.z - 0.2f, 0.1f);
            LeanTween.moveLocalY(rightHand, rightHand.transform.localPosition.y + 0.1f, 0.1f);
            LeanTween.rotateLocal(rightHand, new Vector3(0, 45, 0), 0.1f);

            tc.RegisterTrick(Trick.BarSpinRight, 0);
        }
        else if (CrossPlatformInputManager.GetButtonDown("Hand") && CrossPlatformInputManager.GetAxis("Horizontal") < -0.3f)
        {    // BarSpinLeft
            trickTime = 0.7f;

            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;
            LeanTween.rotateAroundLocal(steering, Vector3.up, -360, 0.7f);

            FeetJump();

            leftHand.transform.parent = playerVisual.transform;
            rightHand.transform.parent = playerVisual.transform;

            LeanTween.moveLocalZ(leftHand, leftHand.transform.localPosition.z - 0.2f, 0.1f);
            LeanTween.moveLocalY(leftHand, leftHand.transform.localPosition.y + 0.1f, 0.1f);
            LeanTween.rotateLocal(leftHand, new Vector3(0, -45, 0), 0.1f);

            LeanTween.moveLocalZ(rightHand, rightHand.transform.localPosition.z + 0.2f, 0.1f);
            LeanTween.moveLocalY(rightHand, rightHand.transform.localPosition.y + 0.1f, 0.1f);
            LeanTween.rotateLocal(rightHand, new Vector3(0, -45, 0), 0.1f);

            tc.RegisterTrick(Trick.BarSpinLeft, 0);
        }
        else if (CrossPlatformInputManager.GetButtonDown("Hand") && CrossPlatformInputManager.GetAxis("Vertical") > 0.3f)
        {    // One hander
            // Bar yaw -60°, deck roll 30° and a 0.2 sideways shift each ping-pong over 0.7 s. The
            // right hand stays under the steering, so its +0.5 x and -0.5 z offsets are taken in
            // the bar's turning frame.
            trickTime = 0.7f;

            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;
            FeetJump();

            LeanTween.rotateAroundLocal(steering, Vector3.up, -60, 0.35f).setLoopPingPong(1);
            LeanTween.rotateAroundLocal(scooter, Vector3.forward, 30, 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalX(scooter, 0.2f, 0.35f).setLoopPingPong(1);

            LeanTween.moveLocalX(rightHand, rightHand.transform.localPosition.x + 0.5f, 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalZ(rightHand, rightHand.transform.localPosition.z - 0.5f, 0.35f).setLoopPingPong(1);
            LeanTween.rotateLocal(rightHand, new Vector3(0, 90, 0), 0.35f).setLoopPingPong(1);

            tc.RegisterTrick(Trick.OneHander, 0);
        }
        else if (CrossPlatformInputManager.GetButtonDown("Hand") && CrossPlatformInputManager.GetAxis("Vertical") < -0.3f)
        {    // Bri
            // briRotObj carries both deck and bar. It rolls to (180, 0, 45) in 0.35 s, then a
            // delayed tween returns it to zero by 0.7 s, while it slides 0.4 on x and back. The
            // body moves to playerVisual to stay out of the roll and leans the other way.
            trickTime = 0.7f;

            humanModel.transform.parent = playerVisual.transform;
            scooter.transform.parent = briRotObj.transform;
            steering.transform.parent = briRotObj.transform;
            LeanTween.rotateLocal(briRotObj.gameObject, new Vector3(180, 0, 45), 0.35f);
            LeanTween.rotateLocal(briRotObj.gameObject, new Vector3(0, 0, 0), 0.35f).setDelay(0.35f);
            LeanTween.moveLocalX(briRotObj.gameObject, 0.4f, 0.35f).setLoopPingPong(1);
            LeanTween.rotateLocal(humanModel, new Vector3(0, 45, 0), 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalX(humanModel, -0.1f, 0.35f).setLoopPingPong(1);

            FeetJump();

            tc.RegisterTrick(Trick.Bri, 0);
        }
        else if (CrossPlatformInputManager.GetButtonDown("Jump")
        && Mathf.Abs(CrossPlatformInputManager.GetAxis("Horizontal")) < 0.3f
        && Mathf.Abs(CrossPlatformInputManager.GetAxis("Vertical")) < 0.3f)
        {
            // Bunny hop
            trickTime = 0.11f;

            // The body rises 0.2 for 0.055 s and comes back, 0.11 s in total, matching trickTime.
            // FeetJump's 0.5 s shoe lift lasts longer; when trickTime expires, Update's ResetAnim
            // cancels the rest unless the player is grinding or hand planting.
            FeetJump();

            LeanTween.moveLocalY(humanModel, 0.2f, 0.055f).setLoopPingPong(1);

            tc.RegisterTrick(Trick.BunnyHop, 0);
        }
        else if (CrossPlatformInputManager.GetButtonDown("Foot")
        && Mathf.Abs(CrossPlatformInputManager.GetAxis("Horizontal")) < 0.3f
        && Mathf.Abs(CrossPlatformInputManager.GetAxis("Vertical")) < 0.3f)
        {
            // NoFooter
            trickTime = 0.7f;
            // Both shoes swing up and out from their rest pose. Each y tween runs 0.45 s after a
            // 0.1 s delay, and the x and z tweens run 0.35 s after 0.2 s, then ping-pong back.
            // These paths end at 1.0 s and 0.9 s, later than trickTime, so the expiry reset in
            // Update ends them.
            LeanTween.moveLocalY(humanModel, 0.2f, 0.35f).setLoopPingPong(1);

            anim.SetBool("crouch", true);

            LeanTween.moveLocalY(rightShoe, rightShoeOrigPos.y + 0.2f, 0.35f + 0.1f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1).setDelay(0.1f);
            LeanTween.moveLocalX(rightShoe, rightShoeOrigPos.x + 0.3f, 0.35f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1).setDelay(0.2f);
            LeanTween.moveLocalZ(rightShoe, rightShoeOrigPos.z + 0.3f, 0.35f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1).setDelay(0.2f);
            // The tilt is built from the current local Euler angles with z forced to 0. Pitch goes
            // -30°, the opposite way from FeetJump.
            Vector3 shoeOutRot = new Vector3(rightShoe.transform.localEulerAngles.x + -30f, rightShoe.transform.localEulerAngles.y, 0f);
            LeanTween.rotateLocal(rightShoe, shoeOutRot, 0.35f).setLoopPingPong(1);

            LeanTween.moveLocalY(leftShoe, leftShoeOrigPos.y + 0.2f, 0.35f + 0.1f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1).setDelay(0.1f);
            LeanTween.moveLocalX(leftShoe, leftShoeOrigPos.x - 0.3f, 0.35f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1).setDelay(0.2f);
            LeanTween.moveLocalZ(leftShoe, leftShoeOrigPos.z + 0.3f, 0.35f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1).setDelay(0.2f);
            shoeOutRot = new Vector3(leftShoe.transform.localEulerAngles.x + -30f, leftShoe.transform.localEulerAngles.y, 0f);
            LeanTween.rotateLocal(leftShoe, shoeOutRot, 0.35f).setLoopPingPong(1);

            tc.RegisterTrick(Trick.NoFooter, 0);
        }
        else if (CrossPlatformInputManager.GetButtonDown("Hand")
        && Mathf.Abs(CrossPlatformInputManager.GetAxis("Horizontal")) < 0.3f
        && Mathf.Abs(CrossPlatformInputManager.GetAxis("Vertical")) < 0.3f)
        {    // TailGrab
            // Combines the one-hander bar and deck motion with a body lean. The right hand is
            // placed on the deck at absolute scooter-space targets, and the left hand only
            // rotates.
            anim.SetBool("crouch", true);
            trickTime = 0.7f;

            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;
            FeetJump();

            LeanTween.rotateLocal(humanModel, new Vector3(0, 45, 0), 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalX(humanModel, -0.15f, 0.35f).setLoopPingPong(1);
            LeanTween.rotateAroundLocal(steering, Vector3.up, -60, 0.35f).setLoopPingPong(1);
            LeanTween.rotateAroundLocal(scooter, Vector3.forward, 30, 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalX(scooter, 0.2f, 0.35f).setLoopPingPong(1);

            rightHand.transform.parent = scooter.transform;

            LeanTween.rotateLocal(leftHand, new Vector3(-45, 30, 0), 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalZ(rightHand, -0.27f, 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalY(rightHand, 0.1f, 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalX(rightHand, 0, 0.35f).setLoopPingPong(1);
            LeanTween.rotateLocal(rightHand, new Vector3(45, 70, 0), 0.35f).setLoopPingPong(1);

            tc.RegisterTrick(Trick.TailGrab, 0);
        }
    }

    /// <summary>
    /// Sets a held grind pose from the stick direction. trickTime 0 means no countdown, so the pose
    /// stays until another entry point resets it. Checks run neutral first, then vertical, then
    /// horizontal. If an axis sits exactly on ±0.3, no branch matches: nothing is registered, and
    /// the sparks turn on at their last position.
    /// </summary>
    public void Grind()
    {
        ResetAnim();

        trickTime = 0;

        if (Mathf.Abs(CrossPlatformInputManager.GetAxis("Horizontal")) < 0.3f
        && Mathf.Abs(CrossPlatformInputManager.GetAxis("Vertical")) < 0.3f)
        {   // Board slide

            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;

            // The deck turns 90° across the line in 0.1 s with the shoes riding it, and the sparks
            // sit at their parent's origin.
            LeanTween.rotateLocal(scooter, new Vector3(0, 90, -10), 0.1f);

            tc.RegisterTrick(Trick.BoardSlide, 0);

            grindSparks.transform.localPosition = Vector3.zero;
        }
        else if (CrossPlatformInputManager.GetAxis("Vertical") > 0.3f)
        {   // Nose grind

            // The deck tilts 45° on x with a 90° yaw and shifts off-center. The right shoe steps
            // out with outTime 0.7 if it is idle, and the sparks move 0.45 forward in their
            // parent's space.
            LeanTween.rotateLocal(scooter, new Vector3(45, 90, -10), 0.1f);
            LeanTween.moveLocal(scooter, new Vector3(-0.3f, 0.33f, 0), 0.1f);

            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;

            RightShoeOut(0.7f);

            tc.RegisterTrick(Trick.NoseGrind, 0);

            grindSparks.transform.localPosition = Vector3.forward * 0.45f;
        }
        else if (CrossPlatformInputManager.GetAxis("Vertical") < -0.3f)
        {   // Tail grind

            // Mirror of the nose grind, with -45° on x and sparks 0.25 back.
            LeanTween.rotateLocal(scooter, new Vector3(-45, 90, 10), 0.1f);
            LeanTween.moveLocal(scooter, new Vector3(0.23f, 0.23f, 0), 0.1f);

            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;

            RightShoeOut(0.7f);

            tc.RegisterTrick(Trick.TailGrind, 0);

            grindSparks.transform.localPosition = Vector3.forward * -0.25f;
        }
        else if (CrossPlatformInputManager.GetAxis("Horizontal") > 0.3f)
        {   // Smith grind

            // The deck is yawed only 45°; the feeble branch below mirrors it with -45° and
            // opposite roll.
            LeanTween.rotateLocal(scooter, new Vector3(0f, 45, -10), 0.1f);
            LeanTween.moveLocal(scooter, new Vector3(-0.1f, 0f, 0), 0.1f);

            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;

            tc.RegisterTrick(Trick.SmithGrind, 0);

            grindSparks.transform.localPosition = Vector3.zero;
        }
        else if (CrossPlatformInputManager.GetAxis("Horizontal") < -0.3f)
        {   // Feeble grind

            LeanTween.rotateLocal(scooter, new Vector3(0f, -45, 10), 0.1f);
            LeanTween.moveLocal(scooter, new Vector3(-0.1f, 0f, 0), 0.1f);

            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;

            tc.RegisterTrick(Trick.FeebleGrind, 0);

            grindSparks.transform.localPosition = Vector3.zero;
        }

        // Sparks turn on after every Grind call, and StopGrind hides them.
        grindSparks.SetActive(true);
    }

    public void StopGrind()
    {
        grindSparks.SetActive(false);
    }

    public void Landing()
    {
        // Only landings after more than 0.2 s airborne animate. The rider resets, the body drops
        // 0.2 and tweens back in 0.2 s, and the sparks flash for the same 0.2 s. Shorter hops
        // leave any running trick untouched.
        if (pc.airTime > 0.2f)
        {
            ResetAnim();
            humanModel.transform.localPosition += Vector3.down * 0.2f;
            LeanTween.moveLocalY(humanModel, 0f, 0.2f);

            grindSparks.SetActive(true);
            LeanTween.delayedCall(0.2f, () => grindSparks.SetActive(false));
        }
    }

    public void FootJam()
    {
        // Held stall: the deck pitches 45° on x and rises 0.3, and the right shoe steps out with
        // one-way tweens, no ping-pong, so it stays out until a reset. Hang5 below uses -45° and
        // 0.18.
        ResetAnim();

        trickTime = 0;

        LeanTween.rotateLocal(scooter, new Vector3(45, 0, 0), 0.1f);
        LeanTween.moveLocalY(scooter, 0.3f, 0.1f);

        leftShoe.transform.parent = scooter.transform;
        rightShoe.transform.parent = scooter.transform;
        LeanTween.moveLocalY(rightShoe, rightShoeOrigPos.y + 0.1f, 0.35f).setEase(LeanTweenType.easeInOutSine).setDelay(0.1f);
        LeanTween.moveLocalX(rightShoe, rightShoeOrigPos.x + 0.5f, 0.25f).setEase(LeanTweenType.easeInOutSine).setDelay(0.2f);
        // The shoe targets come from the rest pose captured in Start, but they apply in scooter
        // space because the shoes were just reparented.
        Vector3 rightShoeOutRot = new Vector3(rightShoe.transform.localEulerAngles.x + 30f, rightShoe.transform.localEulerAngles.y, 0f);
        LeanTween.rotateLocal(rightShoe, rightShoeOutRot, 0.25f);
    }

    public void Hang5()
    {
        ResetAnim();

        trickTime = 0;

        LeanTween.rotateLocal(scooter, new Vector3(-45, 0, 0), 0.1f);
        LeanTween.moveLocalY(scooter, 0.18f, 0.1f);

        leftShoe.transform.parent = scooter.transform;
        rightShoe.transform.parent = scooter.transform;
        LeanTween.moveLocalY(rightShoe, rightShoeOrigPos.y + 0.1f, 0.35f).setEase(LeanTweenType.easeInOutSine).setDelay(0.1f);
        LeanTween.moveLocalX(rightShoe, rightShoeOrigPos.x + 0.5f, 0.25f).setEase(LeanTweenType.easeInOutSine).setDelay(0.2f);
        Vector3 rightShoeOutRot = new Vector3(rightShoe.transform.localEulerAngles.x + 30f, rightShoe.transform.localEulerAngles.y, 0f);
        LeanTween.rotateLocal(rightShoe, rightShoeOutRot, 0.25f);
    }

    /// <summary>
    /// Quick hop for both shoes from where they are now, in their current parent's space. Each shoe
    /// rises 0.125 (0.5/4) and moves 0.0125 forward (0.05/4) with a 30° x tilt, going out in 0.25 s
    /// and back, 0.5 s in total. Callers reparent the shoes first when the hop should follow the
    /// deck.
    /// </summary>
    void FeetJump()
    {
        LeanTween.moveLocalY(leftShoe, leftShoe.transform.localPosition.y + 0.5f / 4, 0.25f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1);
        LeanTween.moveLocalZ(leftShoe, leftShoe.transform.localPosition.z + 0.05f / 4, 0.25f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1);
        Vector3 shoeOutRot = new Vector3(leftShoe.transform.localEulerAngles.x + 30f, leftShoe.transform.localEulerAngles.y, 0f);
        LeanTween.rotateLocal(leftShoe, shoeOutRot, 0.25f).setLoopPingPong(1);

        LeanTween.moveLocalY(rightShoe, rightShoe.transform.localPosition.y + 0.5f / 4, 0.25f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1);
        LeanTween.moveLocalZ(rightShoe, rightShoe.transform.localPosition.z + 0.05f / 4, 0.25f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1);
        shoeOutRot = new Vector3(rightShoe.transform.localEulerAngles.x + 30f, rightShoe.transform.localEulerAngles.y, 0f);
        LeanTween.rotateLocal(rightShoe, shoeOutRot, 0.25f).setLoopPingPong(1);
    }

    public void RightShoeOut(float outTime = 0.25f)
    {
        // Does nothing if the shoe already has a tween, so it never stacks on a push or hop. With
        // outTime t, y rises 0.3 over t+0.1 after a 0.1 s delay, and x moves 0.5 over t after 0.2
        // s, each then ping-ponging back. With t = 0.7 (grinds) the shoe is back at 1.7 s; with
        // the default 0.25 it is back at 0.8 s.
        if (!LeanTween.isTweening(rightShoe))
        {
            LeanTween.moveLocalY(rightShoe, rightShoeOrigPos.y + 0.3f, outTime + 0.1f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1).setDelay(0.1f);
            LeanTween.moveLocalX(rightShoe, rightShoeOrigPos.x + 0.5f, outTime).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1).setDelay(0.2f);
            Vector3 rightShoeOutRot = new Vector3(rightShoe.transform.localEulerAngles.x + 30f, rightShoe.transform.localEulerAngles.y, 0f);
            LeanTween.rotateLocal(rightShoe, rightShoeOutRot, outTime).setLoopPingPong(1);
        }
    }

    public void LeftShoeOut()
    {
        // Mirror of RightShoeOut with the default timings fixed and the x offset at -0.5.
        if (!LeanTween.isTweening(leftShoe))
        {
            LeanTween.moveLocalY(leftShoe, leftShoeOrigPos.y + 0.3f, 0.35f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1).setDelay(0.1f);
            LeanTween.moveLocalX(leftShoe, leftShoeOrigPos.x + -0.5f, 0.25f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1).setDelay(0.2f);
            Vector3 leftShoeOutRot = new Vector3(leftShoe.transform.localEulerAngles.x + 30f, leftShoe.transform.localEulerAngles.y, 0f);
            LeanTween.rotateLocal(leftShoe, leftShoeOutRot, 0.25f).setLoopPingPong(1);
        }
    }

    /// <summary>
    /// Held pose with trickTime 0, so the expiry reset never fires and the pose lasts until the
    /// next reset. The deck turns on its side to (0, 90, -90), the body moves off the deck to
    /// playerVisual and swings up, and the shoes ride the deck at absolute positions. HandPlantLeft
    /// mirrors the signs and registers EggPlant.
    /// </summary>
    public void HandPlantRight()
    {
        ResetAnim();

        trickTime = 0;

        humanModel.transform.parent = playerVisual.transform;

        LeanTween.rotateLocal(scooter, new Vector3(0, 90, -90), 0.2f);
        LeanTween.moveLocal(scooter, new Vector3(-0.064f, 0.548f, 0.578f), 0.2f);
        LeanTween.moveLocal(humanModel, new Vector3(-0.06f, 0.34f, 1.33f), 0.2f);
        LeanTween.rotateLocal(humanModel, new Vector3(30, 90, -90), 0.2f);

        leftShoe.transform.parent = scooter.transform;
        rightShoe.transform.parent = scooter.transform;
        LeanTween.moveLocal(leftShoe, new Vector3(0.183f, -0.8f, 0.135f), 0.2f);
        LeanTween.moveLocal(rightShoe, new Vector3(0.197f, -0.691f, -0.505f), 0.2f);

        // The left hand grips the deck while the right hand takes a one-way pose.
        leftHand.transform.parent = scooter.transform;

        LeanTween.moveLocalZ(rightHand, -0.1f, 0.1f);
        LeanTween.moveLocalY(rightHand, -0.1f, 0.1f);
        LeanTween.moveLocalX(rightHand, 0f, 0.1f);
        LeanTween.rotateLocal(rightHand, new Vector3(30, 180, 0), 0.1f);

        rightHand.transform.parent = playerVisual.transform;

        LeanTween.moveLocalZ(leftHand, -0.065f, 0.1f);
        LeanTween.moveLocalY(leftHand, -0.01f, 0.1f);
        LeanTween.moveLocalX(leftHand, -0.056f, 0.1f);
        LeanTween.rotateLocal(leftHand, new Vector3(102, -70, 0), 0.1f);

        tc.RegisterTrick(Trick.HandPlant, 0);
    }

    public void HandPlantLeft()
    {
        ResetAnim();

        trickTime = 0;

        humanModel.transform.parent = playerVisual.transform;

        LeanTween.rotateLocal(scooter, new Vector3(0, -90, 90), 0.2f);
        LeanTween.moveLocal(scooter, new Vector3(0.064f, 0.548f, 0.578f), 0.2f);
        LeanTween.moveLocal(humanModel, new Vector3(0.06f, 0.316f, 1.33f), 0.2f);
        LeanTween.rotateLocal(humanModel, new Vector3(-30, -90, 90), 0.2f);

        leftShoe.transform.parent = scooter.transform;
        rightShoe.transform.parent = scooter.transform;
        LeanTween.moveLocal(rightShoe, new Vector3(0.203f, -0.781f, 0.173f), 0.2f);
        LeanTween.moveLocal(leftShoe, new Vector3(-0.436f, -0.827f, -0.076f), 0.2f);

        rightHand.transform.parent = scooter.transform;

        leftHand.transform.parent = playerVisual.transform;

        LeanTween.moveLocalZ(leftHand, -0.038f, 0.2f);
        LeanTween.moveLocalY(leftHand, -0.02f, 0.2f);
        LeanTween.moveLocalX(leftHand, -0.1f, 0.2f);
        LeanTween.rotateLocal(leftHand, new Vector3(30, 180, 0), 0.2f);

        LeanTween.moveLocalZ(rightHand, 0f, 0.1f);
        LeanTween.moveLocalY(rightHand, 0.05f, 0.1f);
        LeanTween.moveLocalX(rightHand, 0.06f, 0.1f);
        LeanTween.rotateLocal(rightHand, new Vector3(60, 70, 0), 0.2f);

        tc.RegisterTrick(Trick.EggPlant, 0);
    }

    public void LeftShoePush()
    {
        // Starts only when the left shoe is idle and a 0.25-long ray cast straight down hits
        // something. The ray starts 0.25 to the world left of the player, not relative to its
        // facing. Otherwise nothing happens.
        if (!LeanTween.isTweening(leftShoe))
        {
            RaycastHit hit;
            Ray ray = new Ray(transform.position + (Vector3.left * 0.25f), Vector3.down);

            if (Physics.Raycast(ray, out hit, 0.25f))
            {
                // LTSpline uses the first and last points as control points, so the current
                // position is doubled at each end to make the path start and finish there. In
                // between, the shoe dips to 0.125 above the hit and slides 0.5 back.
                // InverseTransformPoint puts the hit in the parent's space to match localPosition.
                Vector3[] controlPoints = {
                    leftShoe.transform.localPosition,
                    leftShoe.transform.localPosition,
                    leftShoe.transform.parent.InverseTransformPoint(hit.point) + (Vector3.up * 0.125f),
                    leftShoe.transform.parent.InverseTransformPoint(hit.point) + (Vector3.back * 0.5f) + (Vector3.up * 0.125f),
                    leftShoe.transform.localPosition,
                    leftShoe.transform.localPosition,
                };

                LTSpline path = new LTSpline(controlPoints);
                // The path takes 0.2/0.5 = 0.4 s, and the 30° tilt ping-pongs 0.2 s each way, also
                // 0.4 s.
                LeanTween.moveLocal(leftShoe, path, 0.2f / 0.5f).setEase(LeanTweenType.easeInOutSine);

                Vector3 leftShoeOutRot = new Vector3(leftShoe.transform.localEulerAngles.x + 30f, leftShoe.transform.localEulerAngles.y, 0f);
                LeanTween.rotateLocal(leftShoe, leftShoeOutRot, 0.2f).setLoopPingPong(1);
            }
        }
    }

    public void RightShoePush()
    {
        // Also waits until humanModel is idle, so a push cannot cut into body tweens from tricks
        // or landings.
        if (!LeanTween.isTweening(rightShoe) && !LeanTween.isTweening(humanModel))
        {
            RaycastHit hit;
            Ray ray = new Ray(transform.position + (Vector3.right * 0.25f), Vector3.down);

            if (Physics.Raycast(ray, out hit, 0.25f))
            {
                Vector3[] controlPoints = {
                    rightShoe.transform.localPosition,
                    rightShoe.transform.localPosition,
                    rightShoe.transform.parent.InverseTransformPoint(hit.point) + (Vector3.up * 0.125f),
                    rightShoe.transform.parent.InverseTransformPoint(hit.point) + (Vector3.back * 0.5f) + (Vector3.up * 0.125f),
                    rightShoe.transform.localPosition,
                    rightShoe.transform.localPosition,
                };

                LTSpline path = new LTSpline(controlPoints);
                LeanTween.moveLocal(rightShoe, path, 0.2f / 0.5f).setEase(LeanTweenType.easeInOutSine);

                Vector3 rightShoeOutRot = new Vector3(rightShoe.transform.localEulerAngles.x + 30f, rightShoe.transform.localEulerAngles.y, 0f);
                LeanTween.rotateLocal(rightShoe, rightShoeOutRot, 0.2f).setLoopPingPong(1);
            }

            // The body dips 0.2 and returns over 0.4 s even when the ray misses, so the rider
            // still bobs with no ground under the shoe.
            LeanTween.moveLocalY(humanModel, -0.2f, 0.1f / 0.5f).setLoopPingPong(1);
        }
    }

    public void StopBalancing(float balanceTime)
    {
        // Registers the balance with its duration as the second argument, the only non-zero value
        // passed to RegisterTrick here.
        tc.RegisterTrick(Trick.Balance, balanceTime);
    }
}
