/*
 * Opens the modal window in hero form, with a sprite, a title, a message and three buttons, each
 * wired to an optional Inspector event. It can fire on its own whenever the object is enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class HeroWindowTrigger : MonoBehaviour
{
    public LocalisedString title = default;
    public Sprite sprite = default;
    public LocalisedString message = default;
    public LocalisedString confirmText = default;
    public LocalisedString declineText = default;
	public LocalisedString alternateText = default;
    public bool triggerOnEnable = default;
    public UnityEvent onConfirmEvent;
    public UnityEvent onDeclineEvent;
	public UnityEvent onAlternateEvent;

    /// <summary>
    /// With triggerOnEnable set, the window reopens every time this object becomes active, not just
    /// the first time.
    /// </summary>
    public void OnEnable()
    {
        if(!triggerOnEnable)
        {
            return;
        }

        TriggerHeroWindow();
    }
    public void TriggerHeroWindow()
    {
        System.Action confirmAction = null;
        System.Action declineAction = null;
		System.Action alternateAction = null;
        // Only events with Inspector-assigned listeners become actions; an event without any is
        // passed on as null.
        if(onConfirmEvent.GetPersistentEventCount() > 0)
        {
            confirmAction += onConfirmEvent.Invoke;
        }

        if(onDeclineEvent.GetPersistentEventCount() > 0)
        {
            declineAction += onDeclineEvent.Invoke;
        }

		if(onAlternateEvent.GetPersistentEventCount() > 0)
		{
			alternateAction += onAlternateEvent.Invoke;
		}

        // Each localised field is passed as its key, unlike the confirm prompt, which takes the
        // LocalisedString objects themselves.
        UIController.Instance.modalWindow.ShowAsHero(title.key, sprite, message.key, confirmText.key, declineText.key, alternateText.key, confirmAction, declineAction, alternateAction);
    }
}
