/*
 * Moves a side-scrolling character once per physics step by building horizontal and vertical
 * momentum and passing them to a CharacterController as that step's displacement. Outside callers
 * start special moves (charge, air jump, dash, dive, slow-down) by setting flags or step timers,
 * and FixedUpdate then runs one branch of an else-if chain in priority order. After that branch,
 * the character is kept inside a window around the camera, moved, given an animator state, and
 * either reset or sent into the boss fight if it drops below or falls behind the camera. Awake
 * stores the instance that Get returns.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
    /// <summary>
    /// In the normal branch, momentumCapY1 caps upward momentum and, outside Level2, falling speed;
    /// momentumCapY2 caps falling speed on Level2 instead.
    /// </summary>
    public int momentumCapY1 = 9;
    public int momentumCapY2 = 4;
    /// <summary>
    /// The horizontal momentum is clamped to world speed plus or minus this value.
    /// </summary>
    public float momentumCapX = 2.5f;
    public float sensitivityX = 0.01f;

    /*
     * Special Moves
     */
    public float airJumpPower = 6f;
    /// <summary>
    /// Durations count physics steps.
    /// </summary>
    public int airJumpDuration = 15;
    public float dashPower = 6f;
    public int dashDuration = 5;
    public float divePower = 9f;
    /// <summary>
    /// Counts the physics steps spent airborne since the last grounded step; held-jump boosts are
    /// larger while it is below 4.
    /// </summary>
    public int edgeLag;

    private float horisontalMomentum = 2;
    private bool gravity = true;
    private static PlayerController instance;
    private Vector3 startingPos;
    private float verticalMomentum;
    /// <summary>
    /// Counts normal-branch steps since the last Up press and starts at 10 so no jump fires on
    /// load. A grounded step while it is still below 4 launches the jump, so a press up to about
    /// four steps before landing still counts.
    /// </summary>
    private int jump = 10;
    private int verticalMove; // -1 = DOWN; 1 = UP
    private CharacterController charcont;
    private Animator myAnimator;

    private bool charge;
    private ChargeNode chargeTarget;
    private int framesToReachChargeTarget;
    private bool canAirJump;
    private int airJumpTimer;
    private bool canDash;
    private int dashTimer;
    private bool dive;
    private int slowDown;
    private bool overrideDiveSpeed;
    private int attackModeDuration;

    /// <summary>
    /// Charge is refused while this is true.
    /// </summary>
    public bool Attacking {
        get {
            if (overrideDiveSpeed) {
                return true;
            }
            if (attackModeDuration > 0) {
                return true;
            }
            return false;
        } set { }
    }

    /// <summary>
    /// Gives 1 during a dash, -1 during a slow-down and 0 otherwise, with dash checked first.
    /// </summary>
    public float CameraMovementModifier {
        get {
            if (dashTimer > 0) {
                return 1f;
            }
            if (slowDown > 0) {
                return -1;
            }
            return 0;
        }
        set { }
    }

    /// <summary>
    /// 1 charge, 2 air jump, 3 dash, 4 dive, 5 slow-down.
    /// </summary>
    public int LastMove { get; private set; }

    void Awake() {
        charcont = GetComponent<CharacterController>();
        myAnimator = GetComponent<Animator>();
        instance = this;
        startingPos = transform.position;
    }

    /// <summary>
    /// Restores only the position; momentum, timers and flags keep their values.
    /// </summary>
    public void Reset() {
        this.transform.position = startingPos;
    }

    public static PlayerController Get() {
        return instance;
    }

    /// <summary>
    /// Single-frame button-down events are read in Update because FixedUpdate may not run on the
    /// frame the press happens.
    /// </summary>
    void Update() {
        if (Input.GetButtonDown("Up")) {
            jump = 0;
        }
    }

    void FixedUpdate() {
        float horisontalInput = 0;

        float verticalSpeed = GenericInfo.Get().speed * verticalMove;
        horisontalInput += Input.GetAxis("Horisontal");
        // Steering is added before any branch runs, so branches that assign horisontalMomentum
        // discard it. Airborne steering is 30% of grounded: with input 1 and sensitivity 0.01 it
        // adds 0.01 on the ground and 0.003 in the air.
        horisontalMomentum += !charcont.isGrounded ? (horisontalInput * sensitivityX) * 0.3f : horisontalInput * sensitivityX;

        if (slowDown > 0) { //STILLE ATTAK
            // Over the four slow-down steps horizontal momentum falls quickly: 4 becomes -1, then
            // -1.25, then -1.3125.
            horisontalMomentum /= 4;
            horisontalMomentum -= 1;
            slowDown -= 1;
            verticalMomentum /= 4;
            attackModeDuration--;
        } else if (dive) {
            // The dive applies in one step. When already falling it adds divePower plus the gap
            // between horizontal momentum and world speed to the fall; otherwise it starts from
            // -divePower. With divePower 9, momentum 3 and speed 2, a rising player gets -10.
            verticalMomentum = (verticalMomentum < 0) ? verticalMomentum - divePower
                - Mathf.Abs(horisontalMomentum - GenericInfo.Get().speed) : -divePower
                - Mathf.Abs(horisontalMomentum - GenericInfo.Get().speed);
            // Lifts the fall cap below and keeps Attacking true until the next landing.
            overrideDiveSpeed = true;
            dive = false;
            attackModeDuration = 3;
        } else if (dashTimer > 0) {
            // With dashDuration 5 there are four fast steps with height held, then one step at
            // world speed.
            dashTimer--;
            verticalMomentum = 0;
            horisontalMomentum = GenericInfo.Get().speed + dashPower;
            // The last dash step moves at world speed.
            if (dashTimer == 0) {
                horisontalMomentum = GenericInfo.Get().speed;
            }
            attackModeDuration = 4;
        } else if (airJumpTimer > 0) {
            // Gives constant lift each step, then drops to 2 on the final step so the rise tapers.
            airJumpTimer--;
            attackModeDuration = 3;
            verticalMomentum = airJumpPower;
            horisontalMomentum = GenericInfo.Get().speed;
            if (airJumpTimer == 0) {
                verticalMomentum = 2f;
            }
        } else if (!charge && !MyLittleLevelManager.Get().setupBossFight) {
            attackModeDuration--;
            if (charcont.isGrounded) {
                if (jump < 4) { // Hvis man har hoppet
                    verticalMomentum = 4;
                } else {
                    verticalMomentum = 0;
                }
                edgeLag = 0;
                RecoverMoves();
                MyLittleHighScore.Get().ResetCombo();
                overrideDiveSpeed = false;
            } else {
                // Holding Up while rising adds 0.1 per step, or 0.5 during the first four airborne
                // steps.
                if (Input.GetButton("Up") && verticalMomentum > 0f) { // og jump-knappen er holdt inne
                    verticalMomentum += 0.1f;
                    if (edgeLag < 4) { // Hvis spilleren har vært i lufta iløpet av de siste 4 framesa
                        verticalMomentum += 0.4f;
                    }
                }
                edgeLag++;
            }
            jump++;
            if (charcont.isGrounded && Input.GetAxis("Horisontal") == 0) {
                // When grounded with no input, x is eased toward 80 units behind the camera, with
                // no change between 80 and 70 behind. The push scales with distance: 100 behind
                // gives 20 × 0.002 = 0.04 per step, applied only while momentum is below speed +
                // 0.3.
                float distanceToTarget = Mathf.Abs(transform.position.x - (MyLittleCamera.Get().transform.position.x - 80f));
                if (transform.position.x < MyLittleCamera.Get().transform.position.x - 80f
                          && horisontalMomentum < GenericInfo.Get().speed + 0.3f) {
                    horisontalMomentum += 0.002f * distanceToTarget;
                } else if (transform.position.x > MyLittleCamera.Get().transform.position.x - 70f
                          && horisontalMomentum > GenericInfo.Get().speed - 0.2f) {
                    horisontalMomentum -= 0.002f * distanceToTarget;
                }
            }
            if (gravity) {
                verticalSpeed -= GenericInfo.Get().gravity;
            }
            verticalMomentum += verticalSpeed;
            // Falling is capped at -9 (or -4 on Level2) except during a dive, and rising is capped
            // at 9.
            if (verticalMomentum < (!MyLittleLevelManager.Get().Level2 ?
                 -momentumCapY1 : -momentumCapY2) & !overrideDiveSpeed) {
                verticalMomentum = (!MyLittleLevelManager.Get().Level2 ?
                    -momentumCapY1 : -momentumCapY2);
            } else if (verticalMomentum > momentumCapY1) {
                verticalMomentum = momentumCapY1;
            }
            if (horisontalMomentum < GenericInfo.Get().speed - momentumCapX) {
                horisontalMomentum = GenericInfo.Get().speed - momentumCapX;
            } else if (horisontalMomentum > momentumCapX + GenericInfo.Get().speed) {
                horisontalMomentum = momentumCapX + GenericInfo.Get().speed;
            }
        } else if (charge) {
            // Each step moves by the remaining offset divided by the remaining steps, so the
            // target is reached in a straight line over 10 steps.
            Vector3 diff = chargeTarget.transform.position - transform.position;
            if (framesToReachChargeTarget != 0) {
                diff /= framesToReachChargeTarget;
            }
            horisontalMomentum = diff.x;
            verticalMomentum = diff.y;

            framesToReachChargeTarget--;
            if (framesToReachChargeTarget < 1) {
                charge = false;
                // Keeps the direction but limits the exit speed. With speed 2, cap 2.5 and
                // momentum 9, scale is 0.5.
                if (horisontalMomentum > GenericInfo.Get().speed + momentumCapX) {
                    float scale = (GenericInfo.Get().speed + momentumCapX) / horisontalMomentum;
                    horisontalMomentum *= scale;
                    verticalMomentum *= scale;
                }
            }
            overrideDiveSpeed = false;
            attackModeDuration = 3;
        } else if (MyLittleLevelManager.Get().bossFight) {
            // In free flight Down overrides Up when both are held; y is held within ±85 by pushing
            // back at 1.
            verticalMomentum = 0;
            horisontalMomentum = 0;
            if (Input.GetButton("Up")) {
                verticalMomentum = 2.5f;
            }
            if (Input.GetButton("Down")) {
                verticalMomentum = -2.5f;
            }
            RecoverMoves();
            if (transform.position.y < -85 && verticalMomentum <= 0) {
                verticalMomentum = 1;
            }
            if (transform.position.y > 85 && verticalMomentum >= 0) {
                verticalMomentum = -1;
            }

            horisontalMomentum = Input.GetAxis("Horisontal") * 3.5f + GenericInfo.Get().speed;
        } else if (MyLittleLevelManager.Get().setupBossFight) {
            // With only gravity acting, the player falls until the check below starts the boss
            // fight.
            verticalMomentum -= GenericInfo.Get().gravity;
        }
        // Runs after every branch: more than 122 behind the camera forces speed + 0.1, and more
        // than 112 ahead forces speed - 0.1.
        if (transform.position.x < (MyLittleCamera.Get().transform.position.x - 122)) {
            if (horisontalMomentum < GenericInfo.Get().speed) {
                horisontalMomentum = GenericInfo.Get().speed + 0.1f;
            }
        } else {
            if (transform.position.x > (MyLittleCamera.Get().transform.position.x + 112)) {
                if (horisontalMomentum > GenericInfo.Get().speed) {
                    horisontalMomentum = GenericInfo.Get().speed - 0.1f;
                }
            }
        }

        // Momentum is used directly as the displacement for this step, with no deltaTime scaling.
        charcont.Move(new Vector3(horisontalMomentum, verticalMomentum, 0));
        if (charcont.isGrounded) {
            // States: 0 grounded, 3 falling faster than 1, 1 rising faster than 1, 2 near the
            // apex.
            myAnimator.state = 0;
        } else if (verticalMomentum < -1) {
            myAnimator.state = 3;
        } else if (verticalMomentum > 1) {
            myAnimator.state = 1;
        } else {
            myAnimator.state = 2;
        }
        // Dropping below -180 or falling 150 behind the camera crashes and resets, except during
        // boss setup, where it starts the fight.
        if (transform.position.y < -180 || transform.position.x < MyLittleCamera.Get().transform.position.x - 150) {
            if (!MyLittleLevelManager.Get().setupBossFight) {
                MyLittleResetter.Reset();
                MyLittleSoundManager.Get().Crash();
            } else {
                MyLittleLevelManager.Get().StartBossFight();
            }
        }
    }

    public void Charge(ChargeNode target) {
        if (!Attacking) {
            charge = true;
            chargeTarget = target;
            // The charge takes 10 physics steps, matching the division in FixedUpdate.
            framesToReachChargeTarget = 10;
            LastMove = 1;
        }
    }
    public void AirJump() {
        // Air jump and dash are each available once per landing, and each is refused while the
        // other is running; RecoverMoves restores both.
        if (canAirJump && !charge && dashTimer < 1) {
            canAirJump = false;
            airJumpTimer = airJumpDuration;
            LastMove = 2;
            overrideDiveSpeed = false;
        }
    }
    public void Dash() {
        if (canDash && !charge && airJumpTimer < 1) {
            canDash = false;
            dashTimer = dashDuration;
            LastMove = 3;
            overrideDiveSpeed = false;
        }
    }
    public void Dive() {
        // Only flags the dive, which FixedUpdate applies once no slow-down is running.
        dive = true;
        LastMove = 4;
    }
    public void SlowDown() {
        // Calling again restarts the four slow-down steps.
        slowDown = 4;
        LastMove = 5;
        overrideDiveSpeed = false;
    }

    /// <summary>
    /// Called on every grounded normal step and every boss-fight step.
    /// </summary>
    public void RecoverMoves() {
        canDash = true;
        canAirJump = true;
    }

    public void Shoot(int power) {
    }
}
