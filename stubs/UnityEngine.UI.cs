// stand-in for Unity's UI and TextMeshPro: the fields and events the game's scripts use, with no rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> Listeners = new List<Action>();
        public void AddListener(Action call) => Listeners.Add(call);
        public void Invoke() => Listeners.ForEach(l => l());
    }

    public class UnityEvent<T0>
    {
        readonly List<Action<T0>> Listeners = new List<Action<T0>>();
        public void AddListener(Action<T0> call) => Listeners.Add(call);
        public void Invoke(T0 arg) => Listeners.ForEach(l => l(arg));
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Image : MonoBehaviour
    {
        float fill = 1f;
        public Color color = new Color(1, 1, 1, 1);
        public float fillAmount { get => fill; set => fill = Mathf.Clamp(value, 0f, 1f); }
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : MonoBehaviour
    {
        float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        // a new value is told to the listeners
        public float value
        {
            get => current;
            // There is no clamping here: Unity's Slider keeps value within minValue and maxValue
            // (0 to 1 by default), while this stub keeps any number, such as 60.
            set
            {
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }

    public class TMP_InputField : UnityEngine.MonoBehaviour
    {
        public bool interactable = true;
        public bool isFocused;
    }
}
