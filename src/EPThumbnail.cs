/*
 * Opens the Everyplay sharing modal whenever showModal is called.
 */
using UnityEngine;

public class EPThumbnail : MonoBehaviour
{
    public void showModal()
    {
        Everyplay.ShowSharingModal();
    }
}
