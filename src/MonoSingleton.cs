/*
 * Gives each subclass a static Instance set in Awake; the last instance to wake replaces it, and
 * it stays null until one has woken.
 */
using UnityEngine;
/// <summary>
/// unity中继承mono的单例
/// </summary>
/// <typeparam name="T"></typeparam>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_instance;
    public static T Instance
    {
        get
        {
            return m_instance;
        }
    }
    protected virtual void Awake()
    {
        m_instance = this as T;
    }
}
