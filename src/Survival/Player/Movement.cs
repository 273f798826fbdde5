/*
 * Moves and rotates the locally owned player from input and mirrors remote players from network
 * data. On the owning client, Update turns the body and camera from the mouse and handles jumps,
 * while FixedUpdate translates the body from the movement axes; both stop while PlayerState
 * reports IsLocked. OnPhotonSerializeView sends the owner's pose and, on other clients, stores it
 * for Update to ease toward. FPSDisplay draws a smoothed frame time, frame rate and the configured
 * frame cap.
 */
using UnityEngine;

namespace Survival.Player
{
    public class PlayerMovement : Photon.MonoBehaviour
    {
        Rigidbody Rigidbody;
        // more serialisation of player data
        Vector3 SelfPosition;
        Quaternion SelfRotation;

        // For our camera
        readonly float JumpForce = 3f;
        readonly float CameraRotationLimit = 65f;
        float yaw = 0.0F;
        float pitch = 0.0F;
        public float MouseSensitivity = 1f;
        readonly float SmoothSpeed = 8f;
        
        // For the player
        readonly float R_MaxSpeed = 2f;
        readonly float R_MaxSpeedMultiplier = 1.5f;
        float MaxSpeed
        {
            get
            {
                // Holding Sprint raises the cap from 2 to 2 * 1.5 = 3 units per second.
                return R_MaxSpeed * (Input.GetButton("Sprint") ? R_MaxSpeedMultiplier : 1f);
            }
        }

        // 3D Movement
        public Camera MainCamera;

        void Start()
        {
            // return if we don't own the photonview - used for each player client
            if (!photonView.isMine) return;

            Rigidbody = GetComponent<Rigidbody>();
            MainCamera.gameObject.SetActive(true);
        }

        void Update()
        {
            if (!photonView.isMine)
            {
                SmoothNetworkMovement();
            }
            else
                PlayerCameraRotation();  
        }

        void FixedUpdate()
        {
            if (!photonView.isMine) return;

            GlobalMovement();
        }

        /*  
            Global movement function. - for movement inputs
        */

        void GlobalMovement()
        {
            // Translate works in local space by default, so input moves the body relative to its
            // yaw; Time.deltaTime here equals the fixed step. The vector is not normalized, so a
            // diagonal input of (1, 1) at walking speed covers about 2.83 units per second instead
            // of 2.
            if (Input.GetAxis("Horizontal") != 0f || Input.GetAxis("Vertical") != 0f)
            {
                if (!GetComponent<PlayerState>().IsLocked)
                {   
                    // update player position each time the GlobalMovement method is called
                    transform.Translate(new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"))
                                                               * Time.deltaTime * MaxSpeed);
                }
            }
        }
        /*  
            Smooth movement.
        */
        void SmoothNetworkMovement()
        {
            // A factor of deltaTime * 8 closes a fixed share of the remaining gap each frame,
            // about 13 percent at 60 frames per second, so remote players ease toward the last
            // received pose instead of snapping to it.
            transform.position = Vector3.Lerp(transform.position, SelfPosition, Time.deltaTime * SmoothSpeed);
            transform.rotation = Quaternion.Lerp(transform.rotation, SelfRotation, Time.deltaTime * SmoothSpeed); 
    
        }

        //************************ PUN Script - reference for all networked players ************ 
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            // The reader must take values in the same order they are written, position then
            // rotation, or the casts on the receiving side fail.
            if (stream.isWriting)
            {
                // send position data to stream
                stream.SendNext(transform.position);
                stream.SendNext(transform.rotation);
            }
            else
            {
                // recieve position and rotation data from the server
                SelfPosition = (Vector3)stream.ReceiveNext();
                SelfRotation = (Quaternion)stream.ReceiveNext();
            }
        }

        //***************************** HELPER FUNCTIONS ************************************** 


        // ****
        // raycast from the player to the ground
        public bool IsGrounded()
        {
            RaycastHit hit;
            // Casts 0.45 units down from the centre of the first collider's bounds, so ground must
            // lie within that distance of the centre for a jump to be allowed.
            if (Physics.Raycast(GetComponentInChildren<Collider>().bounds.center, -Vector3.up, out hit, .45f))
            {
                return true;
            }
            return false;
        }

        private void PlayerCameraRotation()
        {
            if (GetComponent<PlayerState>().IsLocked) return;

            yaw += MouseSensitivity * Input.GetAxis("Mouse X");
            pitch -= MouseSensitivity * Input.GetAxis("Mouse Y");


            pitch = Mathf.Clamp(pitch, -CameraRotationLimit, CameraRotationLimit);

            // The body turns only about the vertical axis while the camera gets both pitch and
            // yaw, so looking up or down does not tilt the body.
            transform.eulerAngles = new Vector3(0.0f, yaw, 0.0f);
            MainCamera.transform.eulerAngles = new Vector3(pitch, yaw, 0.0f);

            if (Input.GetButtonDown("Jump") && IsGrounded())
            {
                Rigidbody.AddForce(Vector3.up * JumpForce, ForceMode.Impulse);
            }
        }
    }
}

//Display for FPS
public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;

    void Update()
    {
        // An exponential moving average: each frame moves the stored value a tenth of the way
        // toward the latest unscaled frame time, which steadies the readout and ignores time
        // scale.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);

        // fps cap
        Rect rect2 = new Rect(0, 20, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
        // Reads entry 2 of the PlayerConfiguration on the same object, the entry that the maximum
        // FPS slider in PlayerUI writes.
        string text2 = "FPS Locked: " + GetComponent<Survival.Player.PlayerConfiguration>().Configuration[2].value;
        GUI.Label(rect2, text2, style);

    }
}
