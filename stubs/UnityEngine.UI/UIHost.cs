// Stand-in for the player's mouse and keys on Unity's UI: the host clicks, hovers, selects, navigates and types through the current EventSystem.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class UIHost
    {
        private static GameObject hovered;

        static UIHost()
        {
            EngineHost.OnReset += () => hovered = null;
        }

        public static void Click(GameObject target)
        {
            EventSystem es = EventSystem.current;
            if (es == null || target == null)
            {
                return;
            }
            PointerEnter(target);
            var data = new PointerEventData(es);
            if (EventDispatch.GetEventHandler<ISelectHandler>(target) != es.currentSelectedGameObject)
            {
                es.SetSelectedGameObject(null, data);
            }
            // No raycast is done and the event data carries no position or button. No pointer-up
            // or drag events are sent, unlike Unity's input modules, which send pointer-up before
            // the click.
            GameObject press = EventDispatch.ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            GameObject click = EventDispatch.GetEventHandler<IPointerClickHandler>(target);
            if (press == null)
            {
                press = click;
            }
            if (press != null && press == click)
            {
                EventDispatch.Execute<IPointerClickHandler>(click, h => h.OnPointerClick(data));
            }
        }

        public static void Select(GameObject target)
        {
            EventSystem es = EventSystem.current;
            if (es != null)
            {
                es.SetSelectedGameObject(target);
            }
        }

        public static void Submit()
        {
            EventSystem es = EventSystem.current;
            if (es != null)
            {
                var data = new BaseEventData(es);
                EventDispatch.Execute<ISubmitHandler>(es.currentSelectedGameObject, h => h.OnSubmit(data));
            }
        }

        public static void Move(MoveDirection direction)
        {
            EventSystem es = EventSystem.current;
            if (es != null)
            {
                var data = new AxisEventData(es) { moveDir = direction };
                EventDispatch.Execute<IMoveHandler>(es.currentSelectedGameObject, h => h.OnMove(data));
            }
        }

        public static void PointerEnter(GameObject target)
        {
            EventSystem es = EventSystem.current;
            if (es == null)
            {
                return;
            }
            var data = new PointerEventData(es);
            List<GameObject> oldChain = Chain(hovered);
            List<GameObject> newChain = Chain(target);
            hovered = target;
            foreach (GameObject go in oldChain)
            {
                if (!newChain.Contains(go))
                {
                    EventDispatch.Execute<IPointerExitHandler>(go, h => h.OnPointerExit(data));
                }
            }
            foreach (GameObject go in newChain)
            {
                if (!oldChain.Contains(go))
                {
                    EventDispatch.Execute<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
                }
            }
        }

        public static void SetText(GameObject target, string text)
        {
            InputField field = target == null ? null : target.GetComponent<InputField>();
            if (EventSystem.current == null || field == null || !field.IsActive() || !field.IsInteractable())
            {
                return;
            }
            // The whole text is set at once and onEndEdit is fired directly, without the field
            // taking focus or receiving key-by-key input as a typing player would in Unity.
            field.text = text;
            field.onEndEdit.Invoke(field.text);
        }

        private static List<GameObject> Chain(GameObject go)
        {
            var chain = new List<GameObject>();
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
            {
                chain.Add(t.gameObject);
            }
            return chain;
        }
    }
}
