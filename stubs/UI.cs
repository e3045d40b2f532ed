// Stand-in for the engine's UI (namespaces UnityEngine.UI, UnityEngine.Events and TMPro): texts, buttons,
// toggles, a slider and the events that the scenes wire to the scripts. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke() => calls.ForEach(call => call());
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0) => calls.ForEach(call => call(arg0));
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();

        /// <summary>The pointer clicks it: its onClick runs while it is interactable.</summary>
        public void Click()
        {
            if (interactable) onClick.Invoke();
        }
    }

    /// <summary>Holds one of its toggles on: switching one on switches the others off.</summary>
    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    public class Toggle : Selectable
    {
        bool on;
        ToggleGroup inGroup;

        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public ToggleGroup group
        {
            get => inGroup;
            set
            {
                inGroup = value;
                value?.toggles.Add(this);
            }
        }

        /// <summary>onValueChanged fires when the value changes, whether code or the user sets it. A grouped
        /// toggle goes off only when another of its group goes on, after the others' off events.</summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value || (!value && inGroup != null)) return;
                on = value;
                foreach (var other in inGroup?.toggles.FindAll(t => t != this && t.on) ?? new List<Toggle>())
                {
                    other.on = false;
                    other.onValueChanged.Invoke(false);
                }
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>The pointer clicks it: it flips while it is interactable.</summary>
        public void Click()
        {
            if (interactable) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        public float value;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}
