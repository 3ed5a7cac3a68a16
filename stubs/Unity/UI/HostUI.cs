// Stand-in for the user's finger and eyes on the uGUI screen: the host clicks, types, drags and reads the active views.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>
        /// Clicks the active, enabled, interactable Button on an object named <paramref name="name"/> (or, if
        /// none is, labelled so) that no CanvasGroup above makes non-interactable or lets rays through: the
        /// object's pointer-down handlers, then onClick. Of several, the one drawn on top (highest canvas
        /// sortingOrder, then the later one). False if there is none.
        /// </summary>
        public static bool Click(string name)
        {
            var named = Named<Button>(name);
            if (named.Count == 0)
                named = Roots().SelectMany(r => r.SelfAndDescendants(true)).Select(t => t.GetComponent<Button>())
                    .Where(b => b != null && Label(b.gameObject).Split(" / ").Contains(name)).ToList();
            var button = Top(named.Where(b => b.isActiveAndEnabled && b.interactable && Reachable(b.gameObject, true)));
            if (button == null) return false;
            var data = new PointerEventData { position = button.transform.position, pressPosition = button.transform.position };
            foreach (var h in Handlers<IPointerDownHandler>(button.gameObject)) Send(() => h.OnPointerDown(data));
            if (button.isActiveAndEnabled && button.interactable) Send(button.onClick.Invoke);
            return true;
        }

        /// <summary>Sets the text of the active InputField named <paramref name="name"/>, or picks the option with
        /// that text on a Dropdown of that name. False if there is none (or no such option).</summary>
        public static bool Type(string name, string text)
        {
            var field = Top(Named<InputField>(name).Where(f => f.isActiveAndEnabled && f.interactable && Reachable(f.gameObject, true)));
            if (field != null) { field.text = text; return true; }
            var dropdown = Top(Named<Dropdown>(name).Where(d => d.isActiveAndEnabled && d.interactable && Reachable(d.gameObject, true)));
            var index = dropdown == null ? -1 : dropdown.options.FindIndex(o => o.text == text);
            if (index < 0) return false;
            dropdown.value = index;
            dropdown.RefreshShownValue();
            return true;
        }

        /// <summary>
        /// A finger lands on the active object named <paramref name="name"/> (at its position plus
        /// <paramref name="from"/>) and moves by <paramref name="delta"/>: OnBeginDrag, OnDrag and OnEndDrag go to
        /// the nearest object, from there up, that has an IDragHandler or IEndDragHandler. False if there is none.
        /// </summary>
        public static bool Drag(string name, Vector2 delta, Vector2 from = default)
        {
            var target = Top(Named<Transform>(name).Where(t => Reachable(t.gameObject, false)));
            var handler = target;
            while (handler != null && !Handlers<IDragHandler>(handler.gameObject).Any() && !Handlers<IEndDragHandler>(handler.gameObject).Any())
                handler = handler.parent;
            if (handler == null) return false;
            var press = (Vector2)target.transform.position + from;
            var data = new PointerEventData { pressPosition = press, position = press };
            var go = handler.gameObject;
            foreach (var h in Handlers<IBeginDragHandler>(go)) Send(() => h.OnBeginDrag(data));
            data.position = press + delta;
            foreach (var h in Handlers<IDragHandler>(go)) Send(() => h.OnDrag(data));
            foreach (var h in Handlers<IEndDragHandler>(go)) Send(() => h.OnEndDrag(data));
            return true;
        }

        /// <summary>
        /// The active views, one line per element, indented by depth: objects with a Canvas (by name), texts
        /// (<c>Name: "text"</c>), input fields and dropdowns (<c>Name [input]: "text"</c>), buttons
        /// (<c>[Name] "label"</c>, with " (disabled)" when they can't be clicked; the texts inside a button are its
        /// label, or for an icon button the names of its images' sprites). " (hidden)" marks an object whose
        /// CanvasGroup has alpha 0.
        /// </summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (var root in Roots())
                if (root.GetComponentsInChildren<Canvas>().Any(c => c.enabled))
                    Print(root, 0, sb);
            return sb.ToString();
        }

        static void Print(Transform t, int depth, StringBuilder sb)
        {
            if (!t.gameObject.activeInHierarchy || t.gameObject.pendingDestroy) return; // destroyed this frame: never drawn
            var go = t.gameObject;
            var group = go.GetComponent<CanvasGroup>();
            var hidden = group != null && group.enabled && group.alpha <= 0 ? " (hidden)" : "";
            string line = null;
            if (go.GetComponent<Button>() is Button b)
            {
                var label = Label(go);
                var off = b.enabled && b.interactable && Reachable(go, true) ? "" : " (disabled)";
                sb.Append(' ', depth * 2).AppendLine($"[{go.name}]{(label.Length > 0 ? $" \"{OneLine(label)}\"" : "")}{off}{hidden}");
                return;
            }
            if (go.GetComponent<TMP_Text>() is TMP_Text text && text.enabled && !string.IsNullOrEmpty(text.text)) line = $"{go.name}: \"{OneLine(text.text)}\"";
            else if (go.GetComponent<InputField>() is InputField field && field.enabled) line = $"{go.name} [input]: \"{OneLine(field.text)}\"";
            else if (go.GetComponent<Dropdown>() is Dropdown dropdown && dropdown.enabled) line = $"{go.name} [dropdown]: \"{OneLine(dropdown.caption)}\"";
            else if (go.GetComponent<Canvas>() is Canvas canvas && canvas.enabled || hidden.Length > 0) line = go.name;
            if (line != null)
            {
                sb.Append(' ', depth * 2).AppendLine(line + hidden);
                depth++;
            }
            foreach (var child in t.children.ToList()) Print(child, depth, sb);
        }

        static string Label(GameObject go)
        {
            var texts = go.GetComponentsInChildren<TMP_Text>().Where(x => x.enabled && !string.IsNullOrEmpty(x.text)).Select(x => x.text).ToList();
            if (texts.Count == 0) texts = go.GetComponentsInChildren<Image>().Where(x => x.enabled && x.sprite != null).Select(x => x.sprite.name).ToList();
            return string.Join(" / ", texts);
        }

        static string OneLine(string s) => (s ?? "").Replace("\n", "\\n");

        static List<Transform> Roots() => Engine.objects.Where(g => g && g.activeInHierarchy && g.transform.parent == null).Select(g => g.transform).ToList();

        /// <summary>Components of type T on the active objects named so, in hierarchy order.</summary>
        static List<T> Named<T>(string name) where T : Component =>
            Roots().SelectMany(r => r.SelfAndDescendants(true)).Where(t => t.name == name).Select(t => t.GetComponent<T>()).Where(c => c != null).ToList();

        static IEnumerable<T> Handlers<T>(GameObject go) where T : class =>
            go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();

        /// <summary>Rays reach the object unless a CanvasGroup above blocks them (or, for a click, is not interactable).</summary>
        static bool Reachable(GameObject go, bool click)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (t.GetComponent<CanvasGroup>() is CanvasGroup g && g.enabled && (!g.blocksRaycasts || click && !g.interactable))
                    return false;
            return true;
        }

        /// <summary>The one drawn on top: the highest sortingOrder of the canvas that sorts it, then the later in the hierarchy.</summary>
        static T Top<T>(IEnumerable<T> items) where T : Component =>
            items.Select((c, i) => (c, i)).OrderBy(x => SortingOrder(x.c.transform)).ThenBy(x => x.i).Select(x => x.c).LastOrDefault();

        static int SortingOrder(Transform t)
        {
            var order = 0;
            for (; t != null; t = t.parent)
                if (t.GetComponent<Canvas>() is Canvas c && c.enabled)
                {
                    order = c.sortingOrder;
                    if (c.overrideSorting) break;
                }
            return order;
        }

        /// <summary>An exception in a handler is logged and the event goes on, as Unity's event system does.</summary>
        static void Send(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
