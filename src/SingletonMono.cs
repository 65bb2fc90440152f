/*
 * Gives MonoBehaviour types a static access point. SingletonMono finds an existing component of T
 * in the scene, or else creates a new GameObject carrying one, and caches it. ManualSingletonMono
 * only registers whichever instance runs Awake first and clears it when that instance is
 * destroyed.
 */
using UnityEngine;

//싱글톤 Instance가 메소드 첫 호출시 자동 생성.
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T singleton;

    public static bool IsInstanceValid()
    {
        return (singleton != null);
    }

    /// <summary>
    /// Editor Reset renames the object after the type parameter when the component is added or
    /// reset.
    /// </summary>
    private void Reset()
    {
        name = typeof(T).Name;
    }

    public static T Instance
    {
        get
        {
            // Unity's overloaded null check is also true for a destroyed object, so a destroyed
            // cached instance is looked up again or recreated.
            if (singleton == null)
            {
                singleton = (T)FindObjectOfType(typeof(T));
                if (singleton == null)
                {
                    GameObject gameObject = new GameObject();
                    gameObject.name = "[@" + typeof(T).Name + "]";
                    singleton = gameObject.AddComponent<T>();
                }
            }
            return singleton;
        }
    }

    public static T I
    {
        get
        {
            return Instance;
        }
    }

	/// <summary>
	/// Runs the same find-or-create steps as Instance without returning a value, so creation can be
	/// forced at a chosen time.
	/// </summary>
	public static void Instantiate()
    {
        if(singleton == null)
        {
            singleton = (T)FindObjectOfType(typeof(T));
            if (singleton == null)
            {
                GameObject gameObject = new GameObject();
                gameObject.name = "[@" + typeof(T).Name + "]";
                singleton = gameObject.AddComponent<T>();
            }
        }
    }
}

//생성시점을 명확하게 제어해야된다.
public class ManualSingletonMono<T> : MonoBehaviour where T : MonoBehaviour 
{
    public static T Instance { get; private set; }

    private void Reset()
    {
        name = typeof(T).Name;
    }
    protected virtual void Awake()
    {
        // A second instance leaves the existing registration untouched, so the first one to wake
        // stays the Instance.
        if (Instance == null)
            Instance = (T)(object)this;
    }
    protected void OnDestroy()
    {
        // Only the registered instance clears the reference; destroying another instance keeps it.
        if (Instance == this)
            Instance = null;
    }
}
