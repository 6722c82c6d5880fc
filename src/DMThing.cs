/*
 * Base for stage objects: maps a lane value to height and depth, plays SmoothMoves bone
 * animations, limits how often it can be hit and pushes itself along x in a decelerating
 * knockback. Awake finds the animation and records the starting z. Update advances knockback along
 * x, then LateUpdate rebuilds y and z from Location each frame.
 */
using UnityEngine;
using SmoothMoves;

public class DMThing : MonoBehaviour {
    public int Identifier;
    public const float HitInterval = 0.5f;
    public float Drag = 3f;
    public float KnockbackDistance = 5f;
    protected const float gravity = 9.8f;

    protected BoneAnimation boneAnimation;
    public float initialPositionZ;
    /// <summary>
    /// Lane from -1 at the top guide to 1 at the bottom; values outside are clamped when applied.
    /// </summary>
    public float Location;
    protected float lastHitTime;
    protected float knockbackVelocity;

    protected void Start () {
    }

    protected void Awake () {
        initializeBoneAnimation();
        initializeComponents();
        initializePosition();
    }

    protected void Update () {
        updateKnockback();
    }

    protected void LateUpdate () {
        updateLocation();
    }

    protected void Reset () {
        resetLocation();
    }

    public void initializeComponents () {
    }

    public void AddScroller () {
        if (!GetComponent<DMScroller>()) {
            gameObject.AddComponent<DMScroller>();
        }
    }

    public void AddCollider (bool isBoss = false) {
        var collider = GetComponent<BoxCollider2D>();
        if (!collider) {
            collider = gameObject.AddComponent<BoxCollider2D>();
        }
        collider.offset = new Vector2(0.0f, 0.2f);
        // Trigger box raised 0.2: bosses get 1.2 by 3.0, others 0.6 by 0.6.
        collider.size = new Vector2(isBoss ? 1.2f : 0.6f, isBoss ? 3.0f : 0.6f);
        collider.isTrigger = true;
    }

    public void AddRigidbody () {
        if (!GetComponent<Rigidbody2D>()) {
            var body = gameObject.AddComponent<Rigidbody2D>();
            body.angularDrag = 0f;
            body.gravityScale = 0f;
            // Kinematic and gravity-free, so physics does not move the object. An existing body is
            // left unchanged.
            body.isKinematic = true;
        }
    }

    void initializeBoneAnimation () {
        boneAnimation = GetComponent<BoneAnimation>();
        if (!boneAnimation) {
            boneAnimation = GetComponentInChildren<BoneAnimation>();
        }
    }

    public void BeginAnimation (string animation) {
        if (boneAnimation && boneAnimation.AnimationClipExists(animation)) {
            // Rewind restarts a clip that is already playing, whereas ContinueAnimation leaves it
            // running. Missing clips are ignored.
            boneAnimation.Rewind(animation);
            boneAnimation.Play(animation);
        }
    }

    public void ContinueAnimation (string animation) {
        if (boneAnimation && boneAnimation.AnimationClipExists(animation)) {
            boneAnimation.Play(animation);
        }
    }

    public void Flash () {
        if (boneAnimation) {
            boneAnimation.FlashBoneColor("Bone", Color.white, 1, new Color(1, 0.3f, 0), 1, 0.2f, 1, true);
        }
    }

    void resetLocation () {
        Location = 0f;
    }

    void initializePosition () {
        initialPositionZ = transform.position.z;
    }

    protected void updateLocation () {
        var position = transform.position;
        float percent = Mathf.Clamp01((Location + 1f) / 2f);
        position.y = Mathf.Lerp(DMGuide.Top.y, DMGuide.Bottom.y, percent);
        // Lower lanes sit nearer: Location 1 gives the bottom y and the start z minus 1, Location
        // 0 the midpoint and the start z. Because z is rebuilt from initialPositionZ each frame,
        // the offset below never accumulates.
        position.z = initialPositionZ + Mathf.Lerp(1f, -1f, percent);

        if (position.x > DMGuide.Disappear.x) {
            // Between the disappear and spawn guides, z gains an offset blended from Disappear.z
            // to Spawn.z by horizontal position.
            if (DMGuide.Spawn.x > position.x) {
                var animationPercent = ((position.x - DMGuide.Disappear.x) / (DMGuide.Spawn.x - DMGuide.Disappear.x));
                position.z += Mathf.Lerp(DMGuide.Disappear.z, DMGuide.Spawn.z, animationPercent);
            }
        }

        transform.position = position;
    }

    public bool CanHit {
        get {
            // Needs the stage to allow interaction and more than 0.5 s since the last BeginHit.
            if (DMStage.Instance.WillInteract && Time.time > lastHitTime + HitInterval) {
                return true;
            }
            return false;
        }
    }

    public void BeginHit () {
        lastHitTime = Time.time;
    }

    protected float knockbackAcceleration {
        get {
            return -1 * Drag * gravity;
        }
    }

    protected float knockbackDistanceLeft {
        get {
            // Time to stop is v / |a|, so the result equals v² / (2|a|).
            float duration = (-1 * knockbackVelocity) / knockbackAcceleration;
            return 0.5f * knockbackAcceleration * Mathf.Pow(duration, 2) + knockbackVelocity * duration;
        }
    }

    protected bool isKnockingBack {
        get {
            return knockbackVelocity > 0.0f;
        }
    }

    public void BeginKnockback (float distance = 0.0f, bool isAbsolute = false) {
        // With isAbsolute, distance is a target x and becomes an offset from the current x. Zero
        // picks current speed plus KnockbackDistance, and a non-positive result cancels any
        // knockback.
        if (isAbsolute) {
            distance -= transform.localPosition.x;
        }
        if (distance == 0f) {
            distance = DMAccelerator.Speed + KnockbackDistance;
        }
        if (distance <= 0f) {
            knockbackVelocity = 0f;
            return;
        }

        BeginAnimation("Be Hit");
        // v = sqrt(2·d·|a|) makes the push stop after d: with default Drag, 5 units gives about
        // 17.1 per second, stopping after about 0.58 s. Max keeps a stronger knockback already
        // running.
        knockbackVelocity = Mathf.Max(knockbackVelocity, Mathf.Sqrt(distance * -2 * knockbackAcceleration));
    }

    protected void updateKnockback () {
        if (isKnockingBack) {
            var position = transform.localPosition;

            // Constant-deceleration step for this frame. Velocity then drops and clamps at 0,
            // which ends the knockback.
            var distance = 0.5f * knockbackAcceleration * Mathf.Pow(Time.deltaTime, 2) + knockbackVelocity * Time.deltaTime;
            position.x += distance;
            transform.localPosition = position;

            knockbackVelocity = Mathf.Clamp(knockbackVelocity + knockbackAcceleration * Time.deltaTime, 0.0f, float.MaxValue);
        } else {
            knockbackVelocity = 0.0f;
        }
    }

}
