/*
 * Holds one eagerly created T per type argument, exposed through Instance and its short alias I.
 */
using UnityEngine;

public class Singleton<T> where T : class, new()
{
    private static readonly T singleton = new T();

    public static T Instance
    {
        get
        {
            return singleton;
        }
    }

    public static T I
    {
        get
        {
            return Singleton<T>.Instance;
        }
    }
}
