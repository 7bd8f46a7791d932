/*
 * Shows a looping horizontal news ticker. Entries come from a JSON file in the changelog folder,
 * or from SetNews as a ready string, and the file's entries are joined into one line separated by
 * +++. A clone of the text object sits one text width to the right as a child of the original, so
 * moving the original left by up to one width keeps the strip filled. A stored coroutine moves the
 * text each frame; it is stopped before each restart and on disable, and restarted on enable.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using System;
using System.IO;
using UnityEngine.UI;
using UnityEngine.Events;
using Newtonsoft.Json;

namespace GalroLio.GUI
{
    public class MainMenu_Newsticker : MonoBehaviour
    {
        [Serializable]
        public struct NewsData
        {
            public NewsEntry[] newsEntries;
        }

        [Serializable]
        public struct NewsEntry
        {
            public string news;
        }

        public CanvasGroup CanvasGroup;

        [SerializeField]
        private TextMeshProUGUI NewsText;

        private TextMeshProUGUI _cloneTextObj;
        private RectTransform _textRectTransform;

        /// <summary>
        /// Units per second, applied with unscaled time so the ticker keeps moving when the time
        /// scale is zero.
        /// </summary>
        private float ScrollSpeed = 80.0f;

        /// <summary>
        /// Kept so the same coroutine can be stopped and restarted by Initialize, SetNews and the
        /// enable callbacks.
        /// </summary>
        private IEnumerator _scrollCoroutine;


        private float _width;
        private Vector3 _startPosition;

        private float _scrollPosition;

        public void Initialize(string pNewsFileName)
        {
            // Stops the old scroll before the text is replaced, so only one coroutine moves the
            // text.
            if(_scrollCoroutine != null)
            {
                StopCoroutine(_scrollCoroutine);
            }

            NewsData _newsData = LoadNewsData(pNewsFileName);

            _textRectTransform = NewsText.GetComponent<RectTransform>();

            NewsText.text = ComposeNews(_newsData);

            if (_cloneTextObj == null)
            {
                // The clone is made once as a child of the text, so it moves with it; later calls
                // only copy the text into it.
                _cloneTextObj = Instantiate(NewsText, _textRectTransform,false);
            }
            else
            {
                _cloneTextObj.text = NewsText.text;
            }

            // Placed exactly one text width to the right, where the original's text ends.
            _cloneTextObj.transform.localPosition = new Vector3(NewsText.preferredWidth, 0.0f, 0.0f);

            _scrollCoroutine = ScrollTextCoroutine();
            StartCoroutine(_scrollCoroutine);
        }

        /// <summary>
        /// Same steps as Initialize, but with a given string instead of the file's entries.
        /// </summary>
        public void SetNews(string pNews)
        {
            if (_scrollCoroutine != null)
            {
                StopCoroutine(_scrollCoroutine);
            }

            _textRectTransform = NewsText.GetComponent<RectTransform>();

            NewsText.text = pNews;

            if (_cloneTextObj == null)
            {
                _cloneTextObj = Instantiate(NewsText, _textRectTransform, false);
            }
            else
            {
                _cloneTextObj.text = NewsText.text;
            }

            _cloneTextObj.transform.localPosition = new Vector3(NewsText.preferredWidth, 0.0f, 0.0f);

            _scrollCoroutine = ScrollTextCoroutine();
            StartCoroutine(_scrollCoroutine);
        }

        IEnumerator ScrollTextCoroutine()
        {
            // The width is taken when the coroutine starts, which happens after each text change
            // in Initialize and SetNews.
            _width = NewsText.preferredWidth;
            _scrollPosition = 0;

            while (true)
            {
                // When the clone's world-space x reaches zero or less, the scroll position is
                // reset to that value.
                if (_cloneTextObj.rectTransform.position.x <= 0)
                {
                    _scrollPosition = _cloneTextObj.rectTransform.position.x;
                }

                _scrollPosition -= ScrollSpeed * Time.unscaledDeltaTime;
                // The C# remainder keeps the sign of the left operand, so the offset stays between
                // minus one width and zero; with width 500, position -620 gives -120, so the text
                // jumps back one width as the clone takes its place.
                _textRectTransform.localPosition = new Vector3(_scrollPosition % _width, 0, 0);
                yield return null;
            }
        }

        private NewsData LoadNewsData(string pNewsFileName)
        {
            NewsData _newsData = new NewsData();

            // When the file is missing, a single placeholder entry is returned, so the ticker
            // still has text.
            string path = Path.Combine(Application.dataPath + "/../changelog", pNewsFileName);
            if (File.Exists(path))
            {
                string dataAsJson = File.ReadAllText(path);
                _newsData = JsonConvert.DeserializeObject<NewsData>(dataAsJson);
                return _newsData;
            }
            else
            {
                Debug.LogError("Cannot load newsticker.json @ " + path);
                NewsEntry[] entry = new NewsEntry[1];
                _newsData.newsEntries = entry;
                _newsData.newsEntries[0].news = "Bad news, everyone: newsticker.json unreadable.";
                return _newsData;
            }
        }

        private string ComposeNews(NewsData pNewsData)
        {
            string news = string.Empty;

            // Entries A and B give " +++ A +++ B +++ ".
            for(int loop = 0; loop < pNewsData.newsEntries.Length; loop++)
            { 
                news += " +++ " + pNewsData.newsEntries[loop].news;
            }

            news += " +++ ";

            return news;
        }

        private void OnEnable()
        {
            if (_scrollCoroutine != null)
            {
                // Restarts the stored enumerator, which continues its loop from its saved state.
                StartCoroutine(_scrollCoroutine);
            }
        }

        private void OnDisable()
        {
            if (_scrollCoroutine != null)
            {
                StopCoroutine(_scrollCoroutine);
            }
        }
    }
}
