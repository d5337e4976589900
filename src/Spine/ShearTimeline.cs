/*
 * Animates a bone's shear from keys of three floats each (time, x, y). Before the first key
 * nothing changes, and after the last key its values hold. In between, the keys around time are
 * blended by the segment curve. Keyed values are added to the setup shear rather than multiplied,
 * and alpha mixes the result into the current pose.
 */
namespace Spine {
	public class ShearTimeline : TranslateTimeline {
		public ShearTimeline (int frameCount) : base(frameCount) {
		}

		override public void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha) {
			float[] frames = this.frames;
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones.Items[boneIndex];
			if (time >= frames[frames.Length - 3]) { // Time is after last frame.
				// Negative PREV offsets from Length read the last key's x and y.
				bone.shearX += (bone.data.shearX + frames[frames.Length + PREV_X] - bone.shearX) * alpha;
				bone.shearY += (bone.data.shearY + frames[frames.Length + PREV_Y] - bone.shearY) * alpha;
				return;
			}

			// Interpolate between the previous frame and the current frame.
			int frameIndex = Animation.binarySearch(frames, time, 3);
			float prevX = frames[frameIndex + PREV_X];
			float prevY = frames[frameIndex + PREV_Y];
			float frameTime = frames[frameIndex];
			// The first key after time sits at frameIndex. Example: keys at 0.5 and 1.5 with time
			// 1.0 give 1 - (-0.5 / -1) = 0.5, and the curve then reshapes that fraction.
			float percent = GetCurvePercent(frameIndex / 3 - 1, 1 - (time - frameTime) / (frames[frameIndex + PREV_TIME] - frameTime));

			// With alpha 0.5 the bone moves halfway from its current shear toward the keyed
			// target.
			bone.shearX += (bone.data.shearX + (prevX + (frames[frameIndex + X] - prevX) * percent) - bone.shearX) * alpha;
			bone.shearY += (bone.data.shearY + (prevY + (frames[frameIndex + Y] - prevY) * percent) - bone.shearY) * alpha;
		}
	}
}
