/*
 * Lets a UI element be dragged with the pointer. On drag start it is lifted to the root canvas and
 * published in ItemBeingDragged, and it follows the mouse. On drag end it returns to its old
 * parent, unless its parent changed meanwhile.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragableItemScript : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public static GameObject ItemBeingDragged;

	public UnitScript LinkedUnit;

    private Transform _startParent;
    private Transform _trns;
    private Transform _canvas;
    private CanvasGroup _canvasGroup;
	private UnitImageScript _unitImage;

    private void Start()
    {
        _trns = transform;
        _canvas = _trns.root;
        _canvasGroup = GetComponent<CanvasGroup>();
		_unitImage = GetComponent<UnitImageScript>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Raycasts pass through the dragged item, so the targets beneath the pointer can receive
        // the drop.
        _canvasGroup.blocksRaycasts = false;
		_unitImage.OnBeginDrag();

        ItemBeingDragged = gameObject;
        _startParent = _trns.parent;
        _trns.SetParent(_canvas);
    }

    public void OnDrag(PointerEventData eventData)
    {
        _trns.position = Input.mousePosition;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _canvasGroup.blocksRaycasts = true;
        ItemBeingDragged = null;

        if (_trns.parent == _canvas)
            _trns.SetParent(_startParent, false);

		_unitImage.OnEndDrag();
    }

}
