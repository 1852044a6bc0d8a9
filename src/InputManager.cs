using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Turns the PlayerInput actions into game events: Up, Down, Left and Right report pressed and
/// released, Pause reports presses. The last created instance becomes Instance.
/// </summary>
[RequireComponent(typeof(PlayerInput))]
public class InputManager : MonoBehaviour
{
    public enum ActionMaps
    {
        UI,
        Asteroids
    }

    public static InputManager Instance { get; private set; }
    public static PlayerInput PlayerInput { get; private set; }

    public event Action<AsteroidsPlayer.Direction, bool> OnAsteroidsDirectionAction;
    public event Action OnPausePressedAction;

    public Dictionary<ActionMaps, string> actionMapsDictionary = new()
    {
        [ActionMaps.UI] = "UI",
        [ActionMaps.Asteroids] = "Asteroids"
    };

    private void Awake()
    {
        Instance = this;
        PlayerInput = GetComponent<PlayerInput>();
        PlayerInput.onActionTriggered += PlayerInput_OnActionTriggered;
    }

    /// <summary>
    /// Performed is a press and canceled a release; other phases are ignored.
    /// </summary>
    private void PlayerInput_OnActionTriggered(InputAction.CallbackContext context)
    {
        if (!context.performed && !context.canceled)
        {
            return;
        }

        if (context.action.name == "Pause")
        {
            if (context.performed)
            {
                OnPausePressedAction?.Invoke();
            }
        }
        else if (Enum.TryParse(context.action.name, out AsteroidsPlayer.Direction direction))
        {
            OnAsteroidsDirectionAction?.Invoke(direction, context.performed);
        }
    }
}
