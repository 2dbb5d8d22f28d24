// Stand-in for what the engine itself does for a running game: the host's handle to build scenes and prefabs, run frames and play the player's part.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly Dictionary<GameObject, (Vector2 press, Vector2 last, bool dragged)> touches = new Dictionary<GameObject, (Vector2, Vector2, bool)>();

        public static void Reset()
        {
            Engine.Reset();
            touches.Clear();
            AudioListener.pause = false;
        }

        public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;

        public static void RegisterResource(string path, Object asset) => Engine.resources[path] = asset;

        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name, false);
            go.isAsset = true;
            Engine.prefabs.Add(go);
            return go;
        }

        public static string PlayerPrefsPath
        {
            get => PlayerPrefs.Path;
            set => PlayerPrefs.Path = value;
        }

        public static void LoadScene(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
            Engine.EndOfFrame();
        }

        public static void RunFrame() => Engine.RunFrame();

        public static void RunFor(float seconds)
        {
            double end = Engine.unscaledTime + seconds - 1e-6;
            while (Engine.unscaledTime < end)
            {
                Engine.RunFrame();
            }
        }

        public static void SetAxis(string name, float value) => Engine.axes[name] = value;

        public static string ActiveSceneName => Engine.activeScene;

        public static GameObject Find(string nameOrPath)
        {
            string[] parts = nameOrPath.Split('/');
            foreach (GameObject go in ActiveObjects())
            {
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.name == parts[i])
                {
                    t = t.parent;
                    i--;
                }
                if (i < 0)
                {
                    return go;
                }
            }
            return null;
        }

        public static IEnumerable<GameObject> ActiveObjects()
        {
            var list = new List<GameObject>();
            foreach (bool kept in new[] { true, false })
            {
                foreach (GameObject go in Engine.roots)
                {
                    if (go.dontDestroy == kept)
                    {
                        AddActive(go, list);
                    }
                }
            }
            return list;
        }

        static void AddActive(GameObject go, List<GameObject> list)
        {
            if (!go.activeSelf || go.destroyed)
            {
                return;
            }
            list.Add(go);
            foreach (Transform child in go.transform.children)
            {
                AddActive(child.go, list);
            }
        }
    
        public static bool Click(GameObject obj)
        {
            Button button = obj != null && obj.activeInHierarchy ? obj.GetComponent<Button>() : null;
            if (button == null || !button.enabled || !button.interactable)
            {
                return false;
            }
            try
            {
                button.onClick.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            return true;
        }

        public static void PointerDown(GameObject obj, Vector2 pos)
        {
            touches[obj] = (pos, pos, false);
            // The event goes only to handlers on obj itself; Unity's event system passes a pointer
            // event up to the nearest parent that handles it.
            Send<IPointerDownHandler>(obj, pos, pos, Vector2.zero, h => h.OnPointerDown);
        }

        public static void Drag(GameObject obj, Vector2 pos)
        {
            (Vector2 press, Vector2 last, bool _) = touches.TryGetValue(obj, out var t) ? t : (pos, pos, false);
            touches[obj] = (press, pos, true);
            // Sent on the first move, with no drag threshold and no begin-drag event, while Unity
            // sends OnBeginDrag once the pointer passes its drag threshold and only then OnDrag.
            Send<IDragHandler>(obj, pos, press, pos - last, h => h.OnDrag);
        }

        public static void PointerUp(GameObject obj, Vector2 pos)
        {
            (Vector2 press, Vector2 last, bool dragged) = touches.TryGetValue(obj, out var t) ? t : (pos, pos, false);
            touches.Remove(obj);
            // No pointer-click event follows here; Unity also sends OnPointerClick when a press is
            // released over the same object without a drag.
            Send<IPointerUpHandler>(obj, pos, press, pos - last, h => h.OnPointerUp);
            if (dragged)
            {
                Send<IEndDragHandler>(obj, pos, press, pos - last, h => h.OnEndDrag);
            }
        }

        static void Send<T>(GameObject obj, Vector2 pos, Vector2 press, Vector2 delta, Func<T, Action<PointerEventData>> pick)
        {
            if (obj == null || !obj.activeInHierarchy)
            {
                return;
            }
            var data = new PointerEventData(null) { position = pos, pressPosition = press, delta = delta };
            foreach (T handler in obj.GetComponents<T>())
            {
                if (handler is Behaviour b && !b.isActiveAndEnabled)
                {
                    continue;
                }
                try
                {
                    pick(handler)(data);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }
    }
}
