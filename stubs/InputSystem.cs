// Stand-in for the input package's player input and action maps (written for this project, not Unity's code).
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public string name { get; }

        public InputAction(string name)
        {
            this.name = name;
        }

        public struct CallbackContext
        {
            public InputAction action { get; internal set; }
            public bool performed { get; internal set; }
            public bool canceled { get; internal set; }
        }
    }

    public class InputActionMap
    {
        public string name { get; }
        public List<InputAction> actions { get; } = new List<InputAction>();

        public InputActionMap(string name)
        {
            this.name = name;
        }

        public InputAction FindAction(string actionName)
        {
            // The name must match exactly here. The input package ignores case when it looks up
            // action names.
            return actions.Find(a => a.name == actionName);
        }
    }

    public class InputActionAsset : ScriptableObject
    {
        [NonSerialized] private List<InputActionMap> m_Maps = new List<InputActionMap>();

        public List<InputActionMap> actionMaps => m_Maps ??= new List<InputActionMap>();

        public InputActionMap AddMap(string mapName, params string[] actionNames)
        {
            var map = new InputActionMap(mapName);
            foreach (var n in actionNames)
            {
                map.actions.Add(new InputAction(n));
            }
            actionMaps.Add(map);
            return map;
        }

        public InputActionMap FindActionMap(string mapName)
        {
            // The map name must match exactly here. The input package ignores case when it looks
            // up maps.
            return actionMaps.Find(m => m.name == mapName);
        }
    }

    public class PlayerInput : MonoBehaviour
    {
        [SerializeField] private InputActionAsset m_Actions;
        [SerializeField] private string m_DefaultActionMap;
        [NonSerialized] private InputActionMap m_Current;

        public InputActionAsset actions
        {
            get => m_Actions;
            set => m_Actions = value;
        }

        public string defaultActionMap
        {
            get => m_DefaultActionMap;
            set => m_DefaultActionMap = value;
        }

        public InputActionMap currentActionMap => m_Current ?? m_Actions?.FindActionMap(m_DefaultActionMap ?? "");

        [field: NonSerialized]
        public event Action<InputAction.CallbackContext> onActionTriggered;

        public void SwitchCurrentActionMap(string mapName)
        {
            var map = m_Actions?.FindActionMap(mapName);
            if (map == null)
            {
                throw new ArgumentException("No action map named " + mapName);
            }
            m_Current = map;
        }

        internal static void HostAction(string actionName, bool pressed)
        {
            foreach (var p in Engine.Live<PlayerInput>())
            {
                var action = p.enabled ? p.currentActionMap?.FindAction(actionName) : null;
                if (action == null || p.onActionTriggered == null)
                {
                    continue;
                }
                // Each host press or release raises one callback, marked performed on a press and
                // canceled on a release. The input package also has a started phase, which it
                // reports before performed.
                var ctx = new InputAction.CallbackContext { action = action, performed = pressed, canceled = !pressed };
                foreach (Action<InputAction.CallbackContext> h in p.onActionTriggered.GetInvocationList())
                {
                    try
                    {
                        h(ctx);
                    }
                    catch (Exception e)
                    {
                        Engine.ReportException(e);
                    }
                }
            }
        }

        internal static void Reset()
        {
        }
    }
}
