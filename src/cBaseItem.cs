/*
 * A shop slot that stores its ItemConfig and shows exactly one lock visual at a time.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class cBaseItem : MonoBehaviour
{
	public enum eItemType
	{
        Character,
		Flag,
    };

	public enum eLockType
	{
        Unlocked,
		Lock_Score,
		Lock_Money,
		Lock_Ads,
		Lock_Gift,
	};

    public GameObject[] ItemLocks;
	public Text LockText = null;
	public Button SelectButton;

	ItemConfig mData = null;

	public void SetData(ItemConfig data)
	{
		mData = data;
	}

	public ItemConfig GetData()
	{
		return mData;
	}

    public void ShowType(eLockType lockType)
	{
		for(int i = 0; i < ItemLocks.Length; ++i)
		{
			// ItemLocks follows eLockType order, so Unlocked enables element 0, Lock_Ads enables
			// element 3, and every other element is hidden.
			ItemLocks[i].SetActive(i == (int)lockType);
        }
	}
}
