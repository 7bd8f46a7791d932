/*
 * Loads environment scenes additively and keeps one environment in place at a time. Each load
 * waits on the sceneLoaded event. Once the requested scene is loaded, the previous environment is
 * unloaded and the callback receives the new name. A load started while another is pending marks
 * the pending one as superseded. _currentEnvironment, _loadingEnvironment and
 * _supersededEnvironment carry state between LoadEnvironment, OnSceneLoaded and AfterSceneLoaded.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Collections;

namespace GalroLio
{
    public class EnvironmentVisuals : MonoBehaviour
    {
        [SerializeField]
        private string _menuEnvironment;
        
        /// <summary>
        /// An empty string means no scene; the code checks Length &gt; 0, so these fields must not
        /// be set to null.
        /// </summary>
        private string _currentEnvironment = string.Empty;
        private string _loadingEnvironment = string.Empty;
        private string _supersededEnvironment = string.Empty;

        private System.Action<string> _doneCallback = null;

        public void Initialize()
        {
        }
        
        public void LoadMenuEnvironment(System.Action<string> doneCallback = null)
        {
            LoadEnvironment(_menuEnvironment, doneCallback);
        }
        
        public void LoadEnvironment(string environmentName, System.Action<string> doneCallback = null)
        {
            // A request for the scene that is already current or already loading is refused, and
            // its callback is not stored.
            if (environmentName == _currentEnvironment || environmentName == _loadingEnvironment)
            {
                Debug.LogError("[EnvironmentVisuals]: Trying to load the same environment twice!");
                return;
            }

            // Only one callback is held, so a second load started before the first finishes
            // replaces the first caller's callback, and the first scene is unloaded once it is in.
            _doneCallback = doneCallback;
            // The handler is subscribed only when no load is pending, so overlapping loads do not
            // register it twice.
            if (_loadingEnvironment.Length > 0)
                _supersededEnvironment = _loadingEnvironment;
            else
                SceneManager.sceneLoaded += OnSceneLoaded;
            _loadingEnvironment = environmentName;

            SceneManager.LoadSceneAsync(_loadingEnvironment, LoadSceneMode.Additive);
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == _supersededEnvironment)
            {
                _supersededEnvironment = string.Empty;
                SceneManager.UnloadSceneAsync(scene.name);
            }

            // Other scenes loaded additively also raise this event and are ignored here.
            if (scene.name != _loadingEnvironment)
                return;

            SceneManager.sceneLoaded -= OnSceneLoaded;
    
            StartCoroutine(AfterSceneLoaded(scene));
        }

        private IEnumerator AfterSceneLoaded(Scene scene)
        {
            // Polls once per frame until the scene reports itself loaded, before swapping
            // environments.
            while (!scene.isLoaded)
            {
                yield return new WaitForEndOfFrame();
            }

            // The old environment is unloaded only now, so it stays in place until its replacement
            // has loaded.
            if (_currentEnvironment.Length > 0)
                SceneManager.UnloadSceneAsync(_currentEnvironment);

            _currentEnvironment = _loadingEnvironment;
            _loadingEnvironment = string.Empty;
            
            if (_doneCallback != null)
                _doneCallback(_currentEnvironment);
        }
    }
}
