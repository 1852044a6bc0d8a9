/*
 * UI card component that carries a CardSO and a separately instantiated PlayingCardVisual, turning
 * pointer input into drag movement and card events. Whoever listens to OnCardPlay decides what
 * playing the card does. The Selectable's interactable flag gates all input, and hover-only mode
 * keeps enter and exit events while blocking press and drag. A drag follows the mouse in Update; a
 * release above y -0.1 raises OnCardPlay, while a lower release snaps the card back. Hide, Show
 * and flipping act on the visual, which lives in its own container and is destroyed along with the
 * card.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Selectable))]
public class PlayingCard :
    MonoBehaviour,
    IDragHandler, IBeginDragHandler, IEndDragHandler,
    IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler
{
    public Action<PlayingCard> OnPointerEnterEvent;
    public Action<PlayingCard> OnPointerExitEvent;
    public Action<PlayingCard> OnBeginDragEvent;
    public Action<PlayingCard> OnEndDragEvent;
    public Action<PlayingCard> OnPointerDownEvent;
    public Action<PlayingCard> OnPointerUpEvent;
    public Action<PlayingCard> OnCardPlay;

    public CardSO CardSO {get; private set;}
    public PlayingCardVisual CardVisual {get; private set;}
    public bool WasDragged {get; private set;}
    public bool IsHovering {get; private set;}
    public bool IsDragging {get; private set;}
    public bool InteractionsHoverOnly {get; private set;} = false;

    [Header("Movement")]
    [SerializeField] private float _moveSpeedLimit = 50;

    private Canvas _canvas;
    private Vector3 _offset;

    [Header("Visual")]
    [SerializeField] private PlayingCardVisual _cardVisualPrefab;

    private Selectable _selectableComponent;

    /// <summary>
    /// Delayed to the end of the frame, so other handlers running in the same frame still see
    /// WasDragged as true.
    /// </summary>
    private IEnumerator FinishEndDrag(){
        yield return new WaitForEndOfFrame();
        WasDragged = false;
        OnEndDragEvent?.Invoke(this);
    }

    private void Awake() {
        _selectableComponent = GetComponent<Selectable>();
    }

    private void Start() {
        _canvas = GetComponentInParent<Canvas>();
    }

    private void Update() {
        if (IsDragging){
            // The target is the mouse in world space minus the grab offset, so the card keeps the
            // point where it was picked up.
            Vector2 mouseCoordinates = (Vector2)(Camera.main.ScreenToWorldPoint(Input.mousePosition) - _offset);
            Vector2 direction = (mouseCoordinates - (Vector2)transform.position).normalized;
            // Speed is the lesser of the limit and distance divided by frame time, so near targets
            // are reached in one frame. At 0.2 units and deltaTime 0.02 the speed is 10, moving
            // 0.2 units. At 3 units it caps at 50, moving 1 unit.
            Vector2 moveValue = direction * Mathf.Min(_moveSpeedLimit, Vector2.Distance((Vector2)transform.position, mouseCoordinates) / Time.deltaTime);
            transform.Translate(moveValue * Time.deltaTime);
        }
    }

    public void Initialize(CardSO cardSO, bool showContents, GameObject visualContainer = null)
    {
        CardSO = cardSO;
        // Without a container, the visual goes under the object tagged PlayingCardsVisuals, which
        // must exist.
        if(visualContainer == null){
            visualContainer = GameObject.FindGameObjectWithTag("PlayingCardsVisuals");
        }
        // The visual is not parented to the card, so it sits in its own container's hierarchy.
        CardVisual = Instantiate(_cardVisualPrefab, visualContainer.transform);
        CardVisual.Initialize(this, showContents);
    }

    private void ClampPosition(){
        var screenBounds = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, Camera.main.transform.position.z));
        var pos = transform.position;
        pos.x = Mathf.Clamp(pos.x, -screenBounds.x, screenBounds.x);
        pos.y = Mathf.Clamp(pos.y, -screenBounds.y, screenBounds.y);
        transform.position = new Vector3(pos.x, pos.y, 0);
    }

    #region IDragHandler
    public void OnBeginDrag(PointerEventData eventData)
    {
        if(!_selectableComponent.interactable || InteractionsHoverOnly) return;
        OnBeginDragEvent?.Invoke(this);
        Vector2 mouseCoordinates = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        _offset = mouseCoordinates - (Vector2)transform.position;
        IsDragging = true;  
        // UI raycasts on the parent canvas stay off until OnEndDrag turns them back on.
        _canvas.GetComponent<GraphicRaycaster>().enabled = false;
        WasDragged = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if(InteractionsHoverOnly) return;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if(!_selectableComponent.interactable || InteractionsHoverOnly) return;
        IsDragging = false;
        _canvas.GetComponent<GraphicRaycaster>().enabled = true;
        if(transform.position.y > -0.1f){ // if is below -0.1f then can't be played
            PlayCard();
        }
        else{
            EndDrag();
        }
    }

    public void EndDrag(){
        // Snaps the card back to the centre of its current parent.
        transform.localPosition = Vector3.zero;
        StartCoroutine(FinishEndDrag());
    }
    #endregion

    #region IPointerDownHandler
    public void OnPointerDown(PointerEventData eventData)
    {
        if(!_selectableComponent.interactable || InteractionsHoverOnly) return;
        if(eventData.button != PointerEventData.InputButton.Left) return;
        OnPointerDownEvent?.Invoke(this);
    }
    #endregion
    
    #region IPointerEnterHandler
    public void OnPointerEnter(PointerEventData eventData)
    {
        if(!_selectableComponent.interactable) return;
        OnPointerEnterEvent?.Invoke(this);
        IsHovering = true;
    }
    #endregion
    
    #region IPointerExitHandler
    public void OnPointerExit(PointerEventData eventData)
    {
        if(!_selectableComponent.interactable) return;
        OnPointerExitEvent?.Invoke(this);
        IsHovering = false;
    }
    #endregion

    #region IPointerUpHandler
    public void OnPointerUp(PointerEventData eventData)
    {
        if(!_selectableComponent.interactable || InteractionsHoverOnly) return;
        if(eventData.button != PointerEventData.InputButton.Left) return;
        OnPointerUpEvent?.Invoke(this);
    }
    #endregion

    public void PlayCard(){
        OnCardPlay?.Invoke(this);
    }

    public int SiblingAmount(){
        // Outside a CardSlot these helpers return 0; inside one, the slot's parent holds the row
        // of slots.
        if(!transform.parent.CompareTag("CardSlot")) return 0;
        // Example: a row of 5 slots gives 4.
        return transform.parent.parent.childCount - 1;
    }

    public int ParentIndex(){
        if(!transform.parent.CompareTag("CardSlot")) return 0;
        return transform.parent.GetSiblingIndex();
    }

    public float NormalizedPosition (){
        if(!transform.parent.CompareTag("CardSlot")) return 0;
        // Passes the slot's index, the index range from 0 to the row's last index, and the target
        // range 0 to 1.
        return ValueMapper.LinearValueMapper(ParentIndex(), 0, transform.parent.parent.childCount - 1, 0,1);
    }

    private void OnDestroy() {
        // The visual is not a child of the card, so it must be destroyed here or it would stay
        // behind.
        if(CardVisual != null){
            Destroy(CardVisual.gameObject);
        }
    }

    public void DisableInteractions(){
        GetComponent<Selectable>().interactable = false;
    }

    public void EnableInteractions(bool hoverOnly = false){
        GetComponent<Selectable>().interactable = true;
        InteractionsHoverOnly = hoverOnly;
    }

    public void ChangeVisualContainer(GameObject visualContainer){
        CardVisual.transform.SetParent(visualContainer.transform);
    }

    public void Hide(bool destroyCard = false){
        CardVisual.ScaleVisual(Vector3.zero, 0.3f, LeanTweenType.easeInOutCubic, () => {
            if(destroyCard){
                Destroy(gameObject);
            }else{
                CardVisual.gameObject.SetActive(false);
            }
            // Destroy is deferred to the end of the frame, so this reparent still runs on a card
            // that is being destroyed.
            transform.SetParent(GameObject.FindWithTag("HiddenCardsSlot").transform);
        });
    }

    public void Show(bool shouldTweenScale = false){
        // A visual that is already active is left as it is, with no tween.
        if(CardVisual.gameObject.activeSelf) return;
        CardVisual.gameObject.SetActive(true);
        // Without the tween the scale is unchanged, so callers such as Deck.AddCard set it
        // themselves.
        if(!shouldTweenScale) return;
        CardVisual.ScaleVisual(Vector3.one, 0.3f, LeanTweenType.easeInOutCubic);
    }

    public void FlipCard(){
        CardVisual.FlipCard();
    }
}
