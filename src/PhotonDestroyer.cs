/*
 * Removes this object over Photon, but only on the client that owns its PhotonView.
 */
using UnityEngine;

public class PhotonDestroyer : MonoBehaviour
{

    public void DestroyPhotonObject()
    {
        if (GetComponent<PhotonView>().isMine)
        {
            PhotonNetwork.Destroy(this.gameObject);
        }
    }
}
