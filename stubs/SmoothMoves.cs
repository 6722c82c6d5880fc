// Stand-in for the SmoothMoves bone animation library (a renderer): a BoneAnimation keeps its clips
// and which clip plays; AnimationManager is a scene object used as a pool parent and coroutine runner.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
    [Serializable]
    public class AnimationStateSM
    {
        public string name;
        public float length = 0.5f;
        public bool loop;
        public float speed = 1f;
    }

    public class BoneAnimation : MonoBehaviour
    {
        public AnimationStateSM[] mAnimationStates = new AnimationStateSM[0];
        public Color meshColor = Color.white;
        public List<string> hiddenBones = new List<string>();
        string playing;
        float playTime;

        AnimationStateSM state(string clipName)
        {
            return Array.Find(mAnimationStates, s => s.name == clipName);
        }

        public string PlayingClip { get { return playing != null && IsPlaying(playing) ? playing : null; } }

        public bool AnimationClipExists(string clipName) { return state(clipName) != null; }

        /// <summary>
        /// A clip that does not loop stops after its length.
        /// </summary>
        public bool IsPlaying(string clipName)
        {
            AnimationStateSM clip = state(clipName);
            return clip != null && playing == clipName && (clip.loop || (Time.time - playTime) * clip.speed < clip.length);
        }

        public void Play(string clipName)
        {
            if (!AnimationClipExists(clipName) || IsPlaying(clipName)) return;
            playing = clipName;
            playTime = Time.time;
        }

        public void Play(int index) { Play(mAnimationStates[index].name); }

        public void Rewind(string clipName)
        {
            if (playing == clipName) playTime = Time.time;
        }

        public void Rewind(int index) { Rewind(mAnimationStates[index].name); }

        public void Rewind() { playTime = Time.time; }

        public void HideBone(string boneName, bool hide)
        {
            hiddenBones.Remove(boneName);
            if (hide) hiddenBones.Add(boneName);
        }

        public void ForceAnimationEvent(string clipName, int value) { }

        /// <summary>
        /// In this stub no color changes and nothing flashes, while SmoothMoves blends the bone
        /// between the two colors count times over duration.
        /// </summary>
        public void FlashBoneColor(string boneName, Color fromColor, float fromBlend, Color toColor, float toBlend, float duration, int count, bool restore) { }

        public void SetMeshColor(Color color) { meshColor = color; }

        public void RestoreAllOriginalBoneColors() { meshColor = Color.white; }
    }

    public class AnimationManager : MonoBehaviour
    {
        static AnimationManager _instance;

        public static AnimationManager Instance { get { return _instance ? _instance : _instance = FindObjectOfType<AnimationManager>(); } }
    }
}
