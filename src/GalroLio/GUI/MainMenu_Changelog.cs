/*
 * Builds a paged changelog view from a JSON file in a changelog folder beside the application's
 * data folder. Initialize reads the entries, creates one entry widget per item, starts one
 * coroutine per item to load its picture or prepare a video target, and opens on the last entry.
 * The previous and next buttons step one page at a time. Each load path reports back once through
 * LoadingComplete, which fills its widget and counts down the pending items, hiding the loading
 * cogs at zero. If the file is missing, the entries stay null and only the no-data warning is
 * shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;
using System.IO;
using UnityEngine.UI;
using UnityEngine.Events;
using Newtonsoft.Json;

namespace GalroLio.GUI
{
    public class MainMenu_Changelog : MonoBehaviour
    {
        /// <summary>
        /// Shape of the JSON root: a single changelogEntries array.
        /// </summary>
        [Serializable]
        public struct ChangelogData
        {
            public ChangelogEntry[] changelogEntries;
        }

        /// <summary>
        /// One changelog page; image names a file in the changelog folder, and url is opened by the
        /// entry's button.
        /// </summary>
        [Serializable]
        public struct ChangelogEntry
        {
            public string changeEntryHeadline;
            public string changeEntryText;
            public string image;
            public string url;
        }

        //Changelog Entries
        private int _logItemsToLoad;

        [SerializeField]
        private Transform _contentRoot;

        [SerializeField]
        private GUILoadingCogs LoadingCogsPrefab;

        [SerializeField]
        private MainMenu_Changelog_Entry MainMenu_Changelog_Entry_Prefab;

        /// <summary>
        /// Widgets, kept index-aligned with _changelogData.changelogEntries.
        /// </summary>
        private MainMenu_Changelog_Entry[] _changelogEntries;

        private ChangelogData _changelogData;

        private GUILoadingCogs _loadingCogs;

        [SerializeField]
        private TextMeshProUGUI Text_Warning_Nodata;

        [Header("Controls")]
        [SerializeField]
        private GUIButton _controlBtnPrevPage;

        [SerializeField]
        private GUIButton _controlBtnNextPage;

        [SerializeField]
        private TextMeshProUGUI _controlTextPageNumber;

        private int _current_changelogPage;

        /// <summary>
        /// Render textures created for video entries, kept here as they are handed to the entry
        /// widgets.
        /// </summary>
        private List<RenderTexture> _renderTextures = new List<RenderTexture>();

        public void Initialize(string pChangelogFile)
        {
            // A missing file yields a default struct whose entries array is null, which selects
            // the warning branch.
            ChangelogData _changelogData = LoadChangelogData(pChangelogFile);

            if (_changelogData.changelogEntries != null)
            {
                Text_Warning_Nodata.gameObject.SetActive(false);

                if (_loadingCogs == null)
                {
                    // The cogs are created once and reused on later calls.
                    _loadingCogs = Instantiate(LoadingCogsPrefab, _contentRoot, false);
                }

                // The field and the pending count are set before any load starts, because
                // LoadingComplete reads both and can run synchronously inside StartCoroutine for
                // video or unknown files.
                this._changelogData = _changelogData;
                _logItemsToLoad = _changelogData.changelogEntries.Length;

                _changelogEntries = new MainMenu_Changelog_Entry[_logItemsToLoad];

                for (int idx = 0; idx < _changelogData.changelogEntries.Length; idx++)
                {
                    MainMenu_Changelog_Entry changelogObj = Instantiate(MainMenu_Changelog_Entry_Prefab);
                    changelogObj.transform.SetParent(_contentRoot, false);
                    changelogObj.Initialize();

                    // Stored before the load starts, since a synchronous LoadingComplete indexes
                    // this array straight away.
                    _changelogEntries[idx] = changelogObj;

                    string fileName = Application.dataPath + "/../changelog/" + _changelogData.changelogEntries[idx].image;
                    StartCoroutine(LoadTexture(fileName, idx));

                    if (idx != _changelogData.changelogEntries.Length - 1)
                    {
                        // Every entry except the last is hidden; SetChangelogPage applies the same
                        // rule again.
                        changelogObj.gameObject.SetActive(false);
                    }
                }

                // Opens on the last entry: with 3 entries, page index 2, shown as 3/3.
                SetChangelogPage(_changelogEntries.Length - 1);

                _controlBtnPrevPage.OnClick.AddListener(() => ChangeChangelogPage(-1));
                _controlBtnNextPage.OnClick.AddListener(() => ChangeChangelogPage(1));
            }
            else
            {
                Text_Warning_Nodata.gameObject.SetActive(true);
            }
        }

        private void SetChangelogPage(int pPageNumber)
        {
            _current_changelogPage = pPageNumber;

            // Shows a one-based number, so page index 0 of 4 entries reads 1/4.
            _controlTextPageNumber.text = (pPageNumber + 1) + "/" + _changelogEntries.Length;

            // The buttons disable at the ends, which keeps ChangeChangelogPage within 0 to
            // Length-1; with 4 entries on index 3, only Prev is interactable.
            _controlBtnNextPage.interactable = _current_changelogPage < (_changelogEntries.Length - 1);
            _controlBtnPrevPage.interactable = _current_changelogPage > 0;

            for (int idx = 0; idx < _changelogData.changelogEntries.Length; idx++)
            {
                if (idx == _current_changelogPage)
                {
                    _changelogEntries[idx].gameObject.SetActive(true);
                }
                else
                {
                    _changelogEntries[idx].gameObject.SetActive(false);
                }
            }
        }

        private void ChangeChangelogPage(int pDir)
        {
            // pDir is -1 or +1, coming from the two buttons.
            SetChangelogPage(_current_changelogPage + pDir);
        }

        private ChangelogData LoadChangelogData(string pChangelogFileName)
        {
            ChangelogData changelogData = new ChangelogData();

            string path = Path.Combine(Application.dataPath + "/../changelog/", pChangelogFileName);
            if (File.Exists(path))
            {
                string dataAsJson = File.ReadAllText(path);
                changelogData = JsonConvert.DeserializeObject<ChangelogData>(dataAsJson);
                return changelogData;
            }
            else
            {
                Debug.LogError("Cannot load changelog.json @ " + path);
                return changelogData;
            }
        }

        /// <summary>
        /// Called once per entry from LoadTexture with a texture, a render texture or neither; the
        /// entry widget decides what to show.
        /// </summary>
        void LoadingComplete(string pfileToLoad, Texture2D pTex, RenderTexture pRt, int imageid)
        {
            if (pTex != null)
            {
                // Clamp stops edge pixels from sampling the opposite side of the image.
                pTex.wrapMode = TextureWrapMode.Clamp;
            }

            _changelogEntries[imageid].SetEntryData(pfileToLoad, _changelogData.changelogEntries[imageid].changeEntryHeadline, _changelogData.changelogEntries[imageid].changeEntryText, pTex, pRt, _changelogData.changelogEntries[imageid].url);
            // When the count reaches zero, every entry has reported.
            _logItemsToLoad--;
            if (_logItemsToLoad == 0)
            {
                _loadingCogs.gameObject.SetActive(false);
            }
        }

        IEnumerator LoadTexture(string fileToLoad, int imageid)
        {
            string fileExtension = Path.GetExtension(fileToLoad);
            // Only .png and .jpg are loaded as images, and the extension comparison is
            // case-sensitive.
            if (fileExtension == ".png" || fileExtension == ".jpg")
            {
                // A file URL is requested and the coroutine waits until the request finishes; on
                // error the entry gets no texture.
                WWW www = new WWW("file:///" + fileToLoad);
                yield return www;

                if (www.error == null)
                {
                    // Loading Complete
                    LoadingComplete(fileToLoad, www.texture, null, imageid);
                }
                else
                {
                    LoadingComplete(fileToLoad, null, null, imageid);
                }
            }
            else if(fileExtension == ".mp4")
            {
                // Videos get a 256 by 256 ARGB32 render texture with a 16-bit depth buffer, and
                // the entry's video player plays the file into it.
                RenderTexture rt = new RenderTexture(256, 256, 16, RenderTextureFormat.ARGB32);
                rt.Create();

                _renderTextures.Add(rt);

                // Loading Complete
                LoadingComplete(fileToLoad, null, rt, imageid);

                yield return null;
            }
            else
            {
                // Any other extension completes with neither texture, so the entry shows no image.
                LoadingComplete(fileToLoad, null, null, imageid);
                yield return null;
            }
        }
    }
}
