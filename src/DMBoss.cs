/*
 * A boss monster that shows one skin chosen by its identifier from a list of bone animations and
 * has an extra cursor animation that can be shown or hidden. Tapping the boss pops the gold the
 * game manager returns for a multiplier of 3.
 */
using System.Collections.Generic;
using UnityEngine;
using SmoothMoves;

public class DMBoss : DMMonster {
    public List<BoneAnimation> BoneAnimations;
    public BoneAnimation Cursor;

    public new void Reset() {
        base.Reset();
        LoadStat();
        HideCursor();
    }

    protected new void OnEnable() {
        // Identifiers start at 1 and wrap over the skins: with 3 skins, identifier 4 gives index
        // 0. Identifier must be at least 1 for a valid index.
        var skinIndex = (Identifier - 1) % BoneAnimations.Count;
        boneAnimation = BoneAnimations[skinIndex];
        // Only the chosen skin stays active and every other skin is switched off.
        foreach (var otherBoneAnimation in BoneAnimations) {
            var isCurrent = boneAnimation.Equals(otherBoneAnimation);
            otherBoneAnimation.gameObject.SetActive(isCurrent);
        }
    }

    public void ShowCursor(float timeScale = 1.0f) {
        Cursor.gameObject.SetActive(true);
        // A time scale of zero or below leaves the speed unchanged. A smaller scale plays the
        // cursor faster: 0.5 gives speed 2.
        if (timeScale > 0.0f && Cursor.mAnimationStates.Length > 0) {
            Cursor.mAnimationStates[0].speed = 1.0f / timeScale;
        }
    }

    public void HideCursor() {
        Cursor.gameObject.SetActive(false);
    }

    public void Tap(Vector3 position) {
        var gold = DMGameManager.Instance.GoldForMultiplier(3.0f);
        DMPoppingGold.GeneratePoppingGoldAtPosition(position, gold);
    }
}
