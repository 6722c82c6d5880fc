/*
 * Gold rewards shown as coins that fly from a world position to the on-screen gold target and
 * credit the player when they arrive. A reward is first scaled by the player's gold multiplier,
 * then split into at most ten coins, which a coroutine on the animation manager releases one every
 * 0.05 s. Each coin accelerates from rest along a sideways arc and adds its amount when its flight
 * time ends. The target object is found once, and its position is reread on every spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DMPoppingGold : MonoBehaviour {
    public const float Zoom = 0.4f;
    public const ulong MaxPartialGoldAmount = 5;
    public const int MaxNumberOfPartialGold = 10;
    public const float PositionZ = -19.0f;
    public const float GenerationInterval = 0.05f;
    public const float Speed = 8.0f;
    public const float Acceleration = 14.8f;

    public ulong Amount;

    private float startTime;
    private float endTime;
    private Vector3 startPosition;
    private Vector3 sidewaysOffset;

    /// <summary>
    /// Shared by all coins. The target's z is forced onto the coin plane so that flight distance is
    /// measured in that plane.
    /// </summary>
    private static GameObject goldTargetObject = null;
    private static Vector3 target = Vector3.zero;
    public static void ResetTargetPosition() {
        if (goldTargetObject == null) {
            goldTargetObject = GameObject.Find("Gold Target");
        }
        if (goldTargetObject) {
            target = goldTargetObject.transform.position;
            target.z = PositionZ;
        }
    }

    public static DMPoppingGold PoppingGoldAtPosition(Vector3 position, ulong amount = 0) {
        ResetTargetPosition();
        var coin = DMResourceManager.Instance.FetchPath("Effects/Popping Gold");
        if (coin) {
            // Every coin is placed on the same z plane as the target.
            position.z = PositionZ;
            coin.transform.position = position;
            var poppingGold = coin.GetComponent<DMPoppingGold>();
            if (poppingGold) {
                poppingGold.transform.localScale = new Vector3(Zoom, Zoom, 1.0f);
                poppingGold.Amount = amount;
                poppingGold.MoveAtPosition(position);
                return poppingGold;
            }
        } else {
            // Without a pooled coin the gold is credited at once, so no gold is lost.
            DMGameManager.Instance.AddGoldAmount(amount);
            DMSoundManager.PlayEffect("Audio/keepcoin");
        }
        return null;
    }

    public static void GeneratePoppingGoldAtPosition(Vector3 position, ulong amount, bool willAdjustPosition = false) {
        // The multiplier applies once to the whole reward and rounds up: 7 gold at 1.3 gives 10.
        amount = (ulong)Mathf.CeilToInt(amount * DMPlayer.Instance.GoldMultiplier);
        // Running on the animation manager keeps the coroutine going even if the object that
        // dropped the gold is deactivated.
        SmoothMoves.AnimationManager.Instance.StartCoroutine(routineGeneratePoppingGoldAtPosition(position, amount, willAdjustPosition));
    }

    private static IEnumerator routineGeneratePoppingGoldAtPosition(Vector3 position, ulong amount, bool willAdjustPosition = false) {
        if (willAdjustPosition) {
            position += new Vector3(0.0f, 0.5f, 0.0f);
        }
        var goldList = new List<ulong>();
        var goldLeft = amount;
        // The first nine coins carry at most 5 each and the last carries the remainder: 23 gives
        // 5, 5, 5, 5, 3, and 100 gives nine 5s and one 55. Zero gold creates no coins.
        for (var i = 0; i < (MaxNumberOfPartialGold - 1) && goldLeft > 0; i++) {
            var coinAmount = MaxPartialGoldAmount > goldLeft ? goldLeft : MaxPartialGoldAmount;
            goldList.Add(coinAmount);
            goldLeft -= coinAmount;
        }
        if (goldLeft > 0) {
            goldList.Add(goldLeft);
        }
        foreach (var gold in goldList) {
            PoppingGoldAtPosition(position, gold);
            yield return new WaitForSeconds(GenerationInterval);
        }
    }

    private void Update() {
        if (time < endTime) {
            handleMove();
        } else {
            handleGet();
        }
    }

    /// <summary>
    /// Unscaled time keeps coins flying and paying out even while the game's time scale is zero.
    /// </summary>
    private float time {
        get {
            return Time.unscaledTime;
        }
    }

    public void MoveAtPosition(Vector3 position) {
        position.z = target.z;
        startPosition = position;
        startTime = time;
        var distance = Mathf.Max(Vector3.Distance(target, startPosition), 0.0f);
        // Flight uses constant acceleration from rest, so distance d takes sqrt(2d/a): 7.4 units
        // at 14.8 takes 1 s.
        var duration = Mathf.Sqrt(distance * 2.0f / Acceleration);
        endTime = startTime + duration;
        var movement = (target - startPosition).normalized;
        // The offset is perpendicular to the flight line, with a random length of up to 1.8 on
        // either side.
        sidewaysOffset = new Vector3(movement.y, -1.0f * movement.x, 0.0f).normalized * Random.Range(-1.8f, 1.8f);
    }

    private void handleMove() {
        var distance = Mathf.Max(Vector3.Distance(target, startPosition), 0.0f);
        var elapsed = time - startTime;
        var travelled = 0.5f * Acceleration * elapsed * elapsed;
        // The fraction follows a·t²/2 over the full distance, so the coin starts slowly and speeds
        // up.
        var percent = Mathf.Clamp01(travelled / distance);
        var position = Vector3.Lerp(startPosition, target, percent);
        position.z = startPosition.z;
        // The curve is 0 at both ends and 1 at the midpoint, so the coin bows out most halfway and
        // lands exactly on the target.
        position += sidewaysOffset * (-4.0f * Mathf.Pow((percent - 0.5f), 2) + 1.0f);
        transform.position = position;
    }

    private void handleGet() {
        if (Amount > 0) {
            DMGameManager.Instance.AddGoldAmount(Amount);
            DMSoundManager.PlayEffect("Audio/keepcoin");
            // Amount is zeroed after crediting, so a coin pays only once even if Update runs again
            // before the object is disabled.
            Amount = 0;
        }
        gameObject.SetActive(false);
    }
}
