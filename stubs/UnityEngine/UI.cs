// Stand-in of the Unity engine (not the real one): the UI types, the event trigger and Unity's events. A Text
// builds one quad a glyph, one unit wide, and hands the mesh to the effects on its object.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1);
        public float fillAmount = 1;
    }

    public class Text : Behaviour
    {
        string value = "";

        public string text
        {
            get => value;
            set
            {
                this.value = value ?? "";
                // The mesh is rebuilt at once, each time the text is set, unlike Unity, which
                // marks the graphic dirty and rebuilds it in a later canvas update.
                var mesh = new VertexHelper();
                for (int k = 0; k < this.value.Length; k++)
                    mesh.AddUIVertexQuad(new[] { Vertex(k, 0), Vertex(k, 1), Vertex(k + 1, 1), Vertex(k + 1, 0) });
                foreach (BaseMeshEffect effect in gameObject.components.OfType<BaseMeshEffect>())
                    effect.ModifyMesh(mesh);
                vertices = mesh.vertices.Select(v => v.position).ToArray();
            }
        }

        /// <summary>The mesh's vertices after the effects, four a glyph.</summary>
        public Vector3[] vertices { get; private set; } = new Vector3[0];

        static UIVertex Vertex(float x, float y) => new UIVertex { position = new Vector3(x, y, 0) };
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }

    public abstract class BaseMeshEffect : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>Four vertices a quad; the stream gives each quad as triangles 0-1-2 and 2-3-0.</summary>
    public class VertexHelper
    {
        internal readonly List<UIVertex> vertices = new List<UIVertex>();
        public int currentVertCount => vertices.Count;
        public int currentIndexCount => vertices.Count / 4 * 6;
        public void AddUIVertexQuad(UIVertex[] verts) => vertices.AddRange(verts.Take(4));
        public void SetUIVertex(UIVertex vertex, int i) => vertices[i] = vertex;

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            for (int q = 0; q < vertices.Count; q += 4)
                foreach (int k in new[] { 0, 1, 2, 2, 3, 0 })
                    stream.Add(vertices[q + k]);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
    public class PointerEventData : BaseEventData { }
    public enum EventTriggerType { PointerDown = 2, PointerClick = 4 }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        /// <summary>
        /// Only pointer-down entries can be run here, so PointerClick entries never fire, unlike
        /// Unity's EventTrigger, which dispatches every event type.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            foreach (Entry entry in triggers.ToList())
                if (entry.eventID == EventTriggerType.PointerDown)
                    entry.callback.Invoke(eventData);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToList())
                call(arg0);
        }
    }
}
