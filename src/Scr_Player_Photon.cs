/*
 * Synchronises a player's position and rotation: the owner writes its transform to the Photon
 * stream, and remote copies store the latest values and ease toward them each frame, snapping when
 * more than 15 units away.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class Scr_Player_Photon : Photon.MonoBehaviour, IPunObservable {

    private Vector3 oldCorrectPos;
    private Vector3 latestCorrectPos;
    private Quaternion latestCorrectRot;
    public void Awake()
    {
        // Starts the targets at the spawn transform so remote copies don't drift toward the origin
        // before the first update.
        latestCorrectPos = transform.position;
        latestCorrectRot = transform.rotation;
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            Vector3 this_pos = transform.position;
            Quaternion this_rot = transform.rotation;

            stream.Serialize(ref this_pos);
            stream.Serialize(ref this_rot);

        }else
        {
            // Reads must follow the write order: position first, then rotation.
            latestCorrectPos = (Vector3)stream.ReceiveNext();
            latestCorrectRot = (Quaternion)stream.ReceiveNext();
            oldCorrectPos = latestCorrectPos;
        }
    }

    public void Update()
    {
        if (photonView.isMine)
            return;
            if (Vector3.Distance(transform.position, latestCorrectPos) > 15f)
            {
                transform.position = latestCorrectPos;
            }
            // At 60 fps the factor is about 0.083, so each frame covers that share of the gap;
            // rotation eases twice as fast.
            transform.position = Vector3.Lerp(transform.position, latestCorrectPos, Time.deltaTime * 5);
            transform.rotation = Quaternion.Lerp(transform.rotation, latestCorrectRot, Time.deltaTime * 10);


    }

}
