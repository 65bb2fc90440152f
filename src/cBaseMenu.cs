using UnityEngine;
using UnityEngine.UI;

//This is the base menu class which controls the activation of the game objects.
//When the Menu is shown the gameObject gets enabled.
//When the Menu is hidden, it gets disabled
public class cBaseMenu : MonoBehaviour {

    /// <summary>
    /// Overrides should call base, or the screen stays hidden.
    /// </summary>
    public virtual void OpenMenu()
    {
        transform.gameObject.SetActive(true);

    }
    public virtual void CloseMenu()
    {
        // Deactivating also stops coroutines running on this object.
        transform.gameObject.SetActive(false);
    }
}
