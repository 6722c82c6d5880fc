/*
 * A tappable bonus character that sets its gold reward from the current stage's base gold and its
 * own monster-table multiplier each time it is enabled. Enabling also refills its hit count, shows
 * a guide cursor to players who have not passed stage 10, and gives it a random speed. Each tap
 * while the stage allows interaction spends one hit and pops the reward, for up to ten paying
 * taps.
 */
using UnityEngine;
using SmoothMoves;


public class DMFairy : MonoBehaviour {
    public const int MaxNumberOfHits = 10;
    public const int WillShowGuideWithinStage = 10;

    public int identifier = 501;
    public ulong Amount;
    public int NumberOfHits;

    private BoneAnimation boneAnimation;
    private BoneAnimation cursorAnimation;

    private void Awake() {
        boneAnimation = GetComponent<BoneAnimation>();

        // The cursor child is created once here, and OnEnable only switches it on or off.
        var prefab = Resources.Load<GameObject>("Effects/Cursor");
        if (prefab) {
            var cursor = Instantiate(prefab);
            if (cursor) {
                cursor.transform.parent = transform;
                cursor.transform.localPosition = new Vector3(0.93f, 0.15f, 0.0f);
                cursorAnimation = cursor.GetComponent<BoneAnimation>();
            }
        }
    }

    private void OnEnable() {
        var stage = DMGameManager.Instance.Stage;
        var stageTable = DMTableManager.Instance.StageTable;
        var monsterTable = DMTableManager.Instance.MonsterTable;
        var baseGold = stageTable.IntValueForKey(stage, "gold");
        var goldMultiplier = monsterTable.FloatValueForKey(identifier, "gold*");
        // The gold multiplier is applied and then truncated: base 100 with a multiplier of 1.5
        // gives 150 per tap.
        Amount = (ulong)(baseGold * goldMultiplier);

        NumberOfHits = MaxNumberOfHits;

        var maxStage = DMGameManager.Instance.MaxStage;
        // The guide cursor shows only while the furthest stage reached is 10 or lower.
        if (maxStage <= WillShowGuideWithinStage) {
            cursorAnimation.gameObject.SetActive(true);
        } else {
            cursorAnimation.gameObject.SetActive(false);
        }

        // The same random speed drives both the running and wave AIs, so the two stay matched.
        float speed = UnityEngine.Random.Range(4f, 6f);
        var running = GetComponent<DMAIRunning>();
        if (running) {
            running.Speed = speed;
        }
        var wave = GetComponent<DMAIWave>();
        if (wave) {
            // The wave cycle shrinks as speed grows: speed 4 gives a cycle of 1.5 and speed 6
            // gives 1.0.
            wave.Cycle = (0.75f / (speed / 8.0f));
        }
    }

    public void Tap() {
        if (DMStage.Instance.WillInteract) {
            if (NumberOfHits > 0) {
                NumberOfHits--;
                // Rewinding first makes Open replay from the start on every tap, even while it is
                // still playing.
                boneAnimation.Rewind("Open");
                boneAnimation.Play("Open");
                DMEffect.HitEffect(transform.position + new Vector3(-0.2f, 0.4f, -5.0f));
                DMSoundManager.PlayEffect("Audio/npc_hit");
                DMPoppingGold.GeneratePoppingGoldAtPosition(transform.position, Amount);
                DMGameServices.CheckAchievement("tap_fairy");
            }
        }
    }
}
