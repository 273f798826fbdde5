/*
 * Pushes the player's settings into movement, the audio listener and the frame-rate target,
 * reading entries by array position and ignoring their names; the frame rate is truncated, so 59.9
 * gives 59.
 */
using UnityEngine;

namespace Survival.Player
{
    [System.Serializable]
    public class ConfigProperty
    {
        public string name;
        public float value;
    }

    public class PlayerConfiguration : MonoBehaviour
    {
        // 0: mouse sensitivity, 1: volume, 2: maximum fps
        public ConfigProperty[] Configuration;

        public void SetConfigProperties()
        {
            GetComponent<PlayerMovement>().MouseSensitivity = Configuration[0].value;
            AudioListener.volume = Configuration[1].value;
            Application.targetFrameRate = (int)Configuration[2].value;
        }
    }
}
