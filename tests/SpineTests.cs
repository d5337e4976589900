/*
 * Checks how scale and shear timelines set a bone: before the first key the setup values stay,
 * between keys values interpolate, past the last key it holds, and alpha blends toward the result.
 * Scale multiplies the setup value; shear adds to it.
 */
using Spine;
using Xunit;

public class SpineTests
{
    private static Bone Apply(TranslateTimeline timeline, BoneData data, float time, float alpha)
    {
        var skeleton = new Skeleton();
        // Index 0 holds a default bone, so the tested bone sits at index 1.
        skeleton.bones.Add(new Bone(new BoneData()));
        skeleton.bones.Add(new Bone(data));
        timeline.boneIndex = 1;
        // Read as three keys of time, x, y: 1 → (1, 1), 2 → (2, 3), 4 → (5, 6).
        timeline.frames = new float[] { 1, 1, 1, 2, 2, 3, 4, 5, 6 };
        timeline.Apply(skeleton, 0, time, null, alpha);
        return skeleton.bones.Items[1];
    }

    [Fact]
    public void ScaleTimelineMultipliesTheSetupScale()
    {
        var data = new BoneData { scaleX = 2, scaleY = 1 };
        Bone before = Apply(new ScaleTimeline(3), data, 0.5f, 1);
        Assert.Equal((2f, 1f), (before.scaleX, before.scaleY));
        Bone between = Apply(new ScaleTimeline(3), data, 3f, 1);
        // Time 3 is halfway from key 2 to key 4: x = 2 + 0.5 · 3 = 3.5, y = 3 + 0.5 · 3 = 4.5.
        Assert.Equal((2f * 3.5f, 1f * 4.5f), (between.scaleX, between.scaleY));
        Bone after = Apply(new ScaleTimeline(3), data, 9f, 1);
        Assert.Equal((2f * 5f, 1f * 6f), (after.scaleX, after.scaleY));
        Bone half = Apply(new ScaleTimeline(3), data, 1.5f, 0.5f);
        Assert.Equal((2f + (2f * 1.5f - 2f) * 0.5f, 1f + (2f - 1f) * 0.5f), (half.scaleX, half.scaleY));
    }

    [Fact]
    public void ShearTimelineAddsToTheSetupShear()
    {
        var data = new BoneData { shearX = 10, shearY = -5 };
        Bone before = Apply(new ShearTimeline(3), data, 0.5f, 1);
        Assert.Equal((10f, -5f), (before.shearX, before.shearY));
        Bone between = Apply(new ShearTimeline(3), data, 3f, 1);
        Assert.Equal((10f + 3.5f, -5f + 4.5f), (between.shearX, between.shearY));
        Bone after = Apply(new ShearTimeline(3), data, 4f, 1);
        Assert.Equal((10f + 5f, -5f + 6f), (after.shearX, after.shearY));
        Bone half = Apply(new ShearTimeline(3), data, 9f, 0.5f);
        Assert.Equal((10f + 5f * 0.5f, -5f + 6f * 0.5f), (half.shearX, half.shearY));
    }
}
