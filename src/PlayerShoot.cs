using UnityEngine;
using Survival.Management;

public class PlayerShoot : Photon.MonoBehaviour
{
    static readonly string PlayerTag = "Player";

    // this script is attached on players, but you can only access the one that are mines...
    // retrieves a local player scriptable object
    public PlayerWeapon playerWeapon;
    [SerializeField]
    LayerMask mask;

    void Update()
    {
        // Only the locally owned copy reads input, so remote copies of this player never fire
        // shots on this client.
        if (!photonView.isMine) return;

        if (Input.GetButtonDown("LeftClick"))
        {
            Shoot();
        }
    }


    void Shoot()
    {
        RaycastHit _hit;
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward,
            out _hit, playerWeapon.range, mask))
        {
            if (_hit.transform.tag == PlayerTag)
            {
                // The RPC goes to the owner of the hit object's PhotonView, so ApplyDamage runs on
                // the victim's client. The hit object must carry a PhotonView.
                _hit.collider.gameObject.GetComponent<PhotonView>().RPC("ApplyDamage", _hit.collider.gameObject.GetComponent<PhotonView>().owner, playerWeapon.damage);
                Debug.Log("Hello");
            }          
        }
    }
}
