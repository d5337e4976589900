/*
 * Keeps three AudioSources that Awake adds to the singleton's object: a looping background track,
 * a source for overlapping one-shot effects, and a looping drift sound, so that effects and drift
 * never replace the music. Each call loads its clip by name from Resources. The static methods do
 * nothing while no instance exists, and StopDrift2 stops the drift whatever the voice setting and
 * ignores its name.
 */
using UnityEngine;

/// <summary>
/// 声音管理: background music, one-shot effects and the looping drift sound, from Resources/sound.
/// Effects play only while GameData.Voice is 1.
/// </summary>
public class Sound : MonoSingleton<Sound>
{
    private AudioSource bgSource;
    private AudioSource effectSource;
    private AudioSource driftSource;

    protected override void Awake()
    {
        // base.Awake runs before the sources are added, so the singleton is set up first.
        base.Awake();
        bgSource = gameObject.AddComponent<AudioSource>();
        effectSource = gameObject.AddComponent<AudioSource>();
        driftSource = gameObject.AddComponent<AudioSource>();
    }

    private static AudioClip getClip(string name)
    {
        return Resources.Load("sound/" + name, typeof(AudioClip)) as AudioClip;
    }

    public void PlayBG(string name)
    {
        bgSource.Stop();
        bgSource.clip = getClip(name);
        bgSource.loop = true;
        bgSource.Play();
    }

    public void stopBg()
    {
        bgSource.Stop();
    }

    public static void PlayEffect2(string name)
    {
        if (Instance == null || GameData.Instance.Voice != 1)
        {
            return;
        }
        Instance.effectSource.PlayOneShot(getClip(name));
    }

    public static void PlayDrift2(string name)
    {
        if (Instance == null || GameData.Instance.Voice != 1)
        {
            return;
        }
        Instance.driftSource.Stop();
        Instance.driftSource.clip = getClip(name);
        Instance.driftSource.loop = true;
        Instance.driftSource.Play();
    }

    public static void StopDrift2(string name)
    {
        if (Instance == null)
        {
            return;
        }
        Instance.driftSource.Stop();
    }
}
