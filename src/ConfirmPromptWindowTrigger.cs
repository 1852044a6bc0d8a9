/*
 * Opens a confirm prompt through the shared modal window, using the serialized title and message
 * and the two Inspector events as the confirm and decline actions.
 */
using UnityEngine;
using UnityEngine.Events;

public class ConfirmPromptWindowTrigger : MonoBehaviour
{
    [SerializeField] private LocalisedString title;
    [SerializeField] private LocalisedString message;
    [SerializeField]
    private UnityEvent onConfirmEvent;
    [SerializeField]
    private UnityEvent onDeclineEvent;

    public void TriggerConfirmPrompt()
    {
        System.Action confirmAction = null;
        System.Action declineAction = null;
        // GetPersistentEventCount counts only listeners assigned in the Inspector, so an event
        // with none is passed as a null action rather than an empty delegate.
        if(onConfirmEvent.GetPersistentEventCount() > 0)
        {
            confirmAction += onConfirmEvent.Invoke;
        }

        if(onDeclineEvent.GetPersistentEventCount() > 0)
        {
            declineAction += onDeclineEvent.Invoke;
        }

        UIController.Instance.modalWindow.ShowConfirmPrompt(title, message, confirmAction, declineAction);
    }
}
