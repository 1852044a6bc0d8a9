/*
 * Publishes the last awakened instance globally and holds the modal window panel for others.
 */
using UnityEngine;

public class UIController : MonoBehaviour
{
    public static UIController Instance { get; private set; }

    public ModalWindowPanel modalWindow;

    private void Awake()
    {
        Instance = this;
    }
}
