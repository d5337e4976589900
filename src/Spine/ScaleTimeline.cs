/*
 * Animates a bone's scale from keys of three floats each (time, x, y). Before the first key
 * nothing changes, and after the last key the final values hold. Otherwise the two keys around
 * time are blended through the curve. Keyed values multiply the setup scale, and alpha mixes the
 * result into the current pose.
 */
namespace Spine {
	public class ScaleTimeline : TranslateTimeline {
		public ScaleTimeline (int frameCount) : base(frameCount) {
		}

		override public void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha) {
			float[] frames = this.frames;
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones.Items[boneIndex];
			if (time >= frames[frames.Length - 3]) { // Time is after last frame.
				// PREV_X and PREV_Y step back from an index, so adding them to Length reads the
				// last key's values.
				bone.scaleX += (bone.data.scaleX * frames[frames.Length + PREV_X] - bone.scaleX) * alpha;
				bone.scaleY += (bone.data.scaleY * frames[frames.Length + PREV_Y] - bone.scaleY) * alpha;
				return;
			}

			// Interpolate between the previous frame and the current frame.
			int frameIndex = Animation.binarySearch(frames, time, 3);
			float prevX = frames[frameIndex + PREV_X];
			float prevY = frames[frameIndex + PREV_Y];
			float frameTime = frames[frameIndex];
			// frameIndex is the key after time. Example: previous key at 1.0, next key at 2.0 and
			// time 1.25 give 1 - (-0.75 / -1) = 0.25, and frameIndex / 3 - 1 selects the previous
			// segment's curve.
			float percent = GetCurvePercent(frameIndex / 3 - 1, 1 - (time - frameTime) / (frames[frameIndex + PREV_TIME] - frameTime));

			// An alpha of 1 sets the blended scale outright, and 0 leaves the pose unchanged.
			bone.scaleX += (bone.data.scaleX * (prevX + (frames[frameIndex + X] - prevX) * percent) - bone.scaleX) * alpha;
			bone.scaleY += (bone.data.scaleY * (prevY + (frames[frameIndex + Y] - prevY) * percent) - bone.scaleY) * alpha;
		}
	}
}
