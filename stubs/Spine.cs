/*
 * Stand-in for the parts of the Spine runtime that src/Spine builds on (TranslateTimeline,
 * CurveTimeline, Animation.binarySearch, Skeleton, Bone, BoneData, ExposedList, Event), written
 * from what ScaleTimeline and ShearTimeline use. Every curve segment is linear here.
 */
using System;

namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items = new T[0];
        public int Count;

        public void Add(T item)
        {
            if (Count == Items.Length) Array.Resize(ref Items, Math.Max(4, Count * 2));
            Items[Count++] = item;
        }
    }

    public class Event { }

    public class BoneData
    {
        public float x, y, scaleX = 1, scaleY = 1, shearX, shearY;
    }

    // A bone starts in its setup pose.
    public class Bone
    {
        public BoneData data;
        public float x, y, scaleX, scaleY, shearX, shearY;

        public Bone(BoneData data)
        {
            this.data = data;
            x = data.x; y = data.y; scaleX = data.scaleX; scaleY = data.scaleY; shearX = data.shearX; shearY = data.shearY;
        }
    }

    public class Skeleton
    {
        public ExposedList<Bone> bones = new ExposedList<Bone>();
    }

    public static class Animation
    {
        // The index of the first key, `step` floats apiece, whose time is after target; the callers
        // have already handled times before the first key and from the last key on.
        public static int binarySearch(float[] values, float target, int step)
        {
            int low = 1, high = values.Length / step - 1;
            while (low < high)
            {
                int middle = (low + high) / 2;
                if (values[middle * step] > target) high = middle; else low = middle + 1;
            }
            return low * step;
        }
    }

    public abstract class CurveTimeline
    {
        protected CurveTimeline(int frameCount) { }

        // How far along segment frameIndex the given fraction of its time lies: linear.
        public float GetCurvePercent(int frameIndex, float percent) => percent < 0 ? 0 : percent > 1 ? 1 : percent;
    }

    // Keys of three floats each (time, x, y) that move a bone by its setup position.
    public class TranslateTimeline : CurveTimeline
    {
        public const int ENTRIES = 3;
        protected const int PREV_TIME = -3, PREV_X = -2, PREV_Y = -1, X = 1, Y = 2;
        public int boneIndex;
        public float[] frames;

        public TranslateTimeline(int frameCount) : base(frameCount)
        {
            frames = new float[frameCount * ENTRIES];
        }

        public virtual void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha)
        {
            if (time < frames[0]) return;
            Bone bone = skeleton.bones.Items[boneIndex];
            float x = frames[frames.Length + PREV_X], y = frames[frames.Length + PREV_Y];
            if (time < frames[frames.Length - ENTRIES])
            {
                int i = Animation.binarySearch(frames, time, ENTRIES);
                float percent = GetCurvePercent(i / ENTRIES - 1, (time - frames[i + PREV_TIME]) / (frames[i] - frames[i + PREV_TIME]));
                x = frames[i + PREV_X] + (frames[i + X] - frames[i + PREV_X]) * percent;
                y = frames[i + PREV_Y] + (frames[i + Y] - frames[i + PREV_Y]) * percent;
            }
            bone.x += (bone.data.x + x - bone.x) * alpha;
            bone.y += (bone.data.y + y - bone.y) * alpha;
        }
    }
}
