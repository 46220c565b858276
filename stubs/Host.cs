// Stand-in for the Unity player itself (no Unity counterpart): what the player does and the scripts never
// call. The example host and the tests load views, run frames and hand taps to the game through it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        static readonly Dictionary<GameObject, (Vector2 last, bool dragging)> pointers = new Dictionary<GameObject, (Vector2, bool)>();

        /// <summary>Scene name to view text, for SceneManager.LoadScene.</summary>
        public static Func<string, string> Scenes { get; set; }

        /// <summary>Runs frames of Time.fixedDeltaTime until that much real time has passed.</summary>
        public static void Run(float seconds) {
            int frames = (int)Math.Ceiling(seconds / Time.fixedDeltaTime - 1e-3);
            for (int i = 0; i < frames; i++) Engine.Frame(Time.fixedDeltaTime);
        }

        static void Send<T>(GameObject go, Action<T> call) {
            foreach (Component c in go.components.ToArray()) {
                if (c is T handler && !(c is Behaviour b && !b.isActiveAndEnabled)) call(handler);
            }
        }

        static PointerEventData Data(Vector2 position, Vector2 delta) => new PointerEventData { position = position, delta = delta };

        public static void Press(GameObject go, Vector2 at) {
            pointers[go] = (at, false);
            Engine.Call(() => Send<IPointerDownHandler>(go, h => h.OnPointerDown(Data(at, Vector2.zero))));
        }

        /// <summary>Moves a pressed pointer: the first drag begins the drag at the press point.</summary>
        public static void Drag(GameObject go, Vector2 to) {
            (Vector2 last, bool dragging) = pointers.TryGetValue(go, out var p) ? p : (to, false);
            Engine.Call(() => {
                if (!dragging) Send<IBeginDragHandler>(go, h => h.OnBeginDrag(Data(last, Vector2.zero)));
                Send<IDragHandler>(go, h => h.OnDrag(Data(to, to - last)));
            });
            pointers[go] = (to, true);
        }

        /// <summary>Lifts the pointer: up, the end of a drag, then exit (a touch leaves the object).</summary>
        public static void Release(GameObject go, Vector2 at) {
            (Vector2 last, bool dragging) = pointers.TryGetValue(go, out var p) ? p : (at, false);
            pointers.Remove(go);
            Engine.Call(() => {
                Send<IPointerUpHandler>(go, h => h.OnPointerUp(Data(at, Vector2.zero)));
                if (dragging) Send<IEndDragHandler>(go, h => h.OnEndDrag(Data(at, at - last)));
                Send<IPointerExitHandler>(go, h => h.OnPointerExit(Data(at, Vector2.zero)));
            });
        }

        /// <summary>A tap on a Button: its onClick runs when the Button is active and enabled.</summary>
        public static void Click(GameObject go) {
            Engine.Call(() => Send<Button>(go, b => b.onClick.Invoke()));
        }

        /// <summary>Empties the scene and PlayerPrefs, and resets time, random numbers and loaded resources.</summary>
        public static void Reset() {
            Engine.Reset();
            pointers.Clear();
            PlayerPrefs.Reset();
            Time.Reset();
            Random.Reset();
            Resources.Reset();
            SceneManager.Reset();
            Input.acceleration = new Vector3(0, 0, -1);
            UnityEngine.Purchasing.UnityPurchasing.pays = false;
            UnityEngine.Advertisements.Advertisement.ready = false;
            UnityEngine.Advertisements.Advertisement.result = UnityEngine.Advertisements.ShowResult.Finished;
            GoogleMobileAds.Api.AdRequest.fills = false;
            CnControls.CnInputManager.axes.Clear();
        }
    }
}
