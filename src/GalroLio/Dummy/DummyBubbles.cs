/*
 * Keeps one shared canvas that spawns text or icon bubbles above a given transform and destroys
 * each one after its lifetime. Each bubble gets its own coroutine, which lists it, waits, then
 * unlists and destroys it. While a bubble is listed, LateUpdate updates its world-to-screen
 * placement every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GalroLio.GUI;

namespace GalroLio.Dummy
{
    [ExecuteInEditMode]
    public class DummyBubbles : MonoBehaviour
    {
        private static DummyBubbles _instance;

        /// <summary>
        /// The first instance assigned wins; any later one logs a warning and has its whole
        /// GameObject destroyed.
        /// </summary>
        public static DummyBubbles Instance { get { return _instance; } set { if (_instance == null) _instance = value; else { Debug.LogWarning("Instance of dummybubbles already exists, use it!"); Destroy(value.gameObject); } } }

        public Bubble BubblePrefab;

        private List<Bubble> _activeBubbles = new List<Bubble>();

        private void Awake()
        {
            Instance = this;
        }

        public void AddTextBubble(Transform parent, string text, float lifeTime)
        {
            var bubble = Instantiate(BubblePrefab, transform);
            bubble.AddText(text);
            bubble.GUIWorldPos.Initialize(parent, null, Camera.main);
            StartCoroutine(HandleBubbleLifetime(bubble, lifeTime));
        }

        public void AddIconBubble(Transform parent, Sprite sprite, float lifeTime)
        {
            var bubble = Instantiate(BubblePrefab, transform);
            bubble.AddIcon(sprite, Color.white, null);
            bubble.GUIWorldPos.Initialize(parent, null, Camera.main);
            StartCoroutine(HandleBubbleLifetime(bubble, lifeTime));
        }

        /// <summary>
        /// A bubble stays in the list only while it is alive, so LateUpdate never reaches a
        /// destroyed one; DestroyImmediate also works outside play mode.
        /// </summary>
        private IEnumerator HandleBubbleLifetime(Bubble bubble, float lifeTime)
        {
            _activeBubbles.Add(bubble);
            yield return new WaitForSeconds(lifeTime);
            _activeBubbles.Remove(bubble);
            DestroyImmediate(bubble.gameObject);
        }

        private void LateUpdate()
        {
            foreach (var bubble in _activeBubbles)
            {
                bubble.GUIWorldPos.DoLateUpdate();
            }
        }
    }
}
