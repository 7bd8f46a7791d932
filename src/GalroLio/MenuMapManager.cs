/*
 * Switches the menu scene between a main-menu view and a campaign map, each with its own
 * environment and camera. SetMode can switch at once or through a white fade, camera zooms and
 * sliding clouds. While the map is shown and no switch is pending, Update raycasts the mouse each
 * frame to highlight the hovered level. A click selects that level and raises OnLevelSelected, and
 * SelectLevel does the same from code by level ID. Initialize fills the level array, so it must
 * run before UpdateChallengeData, SelectLevel or a switch to the map. Trophy counts come from
 * stored progress checked against three tier thresholds.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Random = UnityEngine.Random;
namespace GalroLio
{
    public class MenuMapManager : MonoBehaviour
    {
        /// <summary>
        /// The handler receives the selected level's type, script name and unlock flag.
        /// </summary>
        public delegate void LevelSelectedAction(CampaignMap_Level.Type levelType, string scriptName, bool isUnlocked);
        [SerializeField]
        private GameObject _environment_Mainmenu;
        [SerializeField]
        private MenuCamera _camera_Mainmenu;
        [SerializeField]
        private GameObject _environment_Campaignmap;
        [SerializeField]
        private PanAndZoomCamera _camera_Campaignmap;
        
        [Header("Transition Elements")]
        [SerializeField]
        private GameObject _transitionFX;
        [SerializeField]
        private Image _transitionFadeWhite;
        [SerializeField]
        private RectTransform _cloudLow;
        [SerializeField]
        private RectTransform _cloudTop;

        private MenuMapState _currentMapType;
        /// <summary>
        /// Set from the start of SetMode until SwitchToMenu or SwitchToMap runs, and blocks map
        /// input for that time.
        /// </summary>
        private bool _isTransitioning;

        private Ray _ray;
        private RaycastHit _hit;
        /// <summary>
        /// The last collider hovered, so that a pointer resting on the same collider costs no work.
        /// </summary>
        private Collider _currentHit;
        private CampaignMap_Level _hoveringLevel;
        /// <summary>
        /// Holds a layer index, not a bit mask. HandleHovering compares it directly with a
        /// GameObject's layer.
        /// </summary>
        private LayerMask _hitlayer;

        private CampaignMap_Level _selectedLevel;
        private CampaignMap_Level[] _levels;

        public event LevelSelectedAction OnLevelSelected;

        private void Start()
        {
            SetMode(MenuMapState.MainMenu, false);
        }

        public void Initialize()
        {
            _hitlayer = LayerMask.NameToLayer("MouseInteraction");

            // The map is hidden while the main menu shows, so its levels are looked up inactive too.
            _levels = _environment_Campaignmap.GetComponentsInChildren<CampaignMap_Level>(true);
        }
        /// <summary>
        /// Levels whose script name is missing from the dictionary, or whose data is null, keep
        /// their current trophy state.
        /// </summary>
        public void UpdateChallengeData(Dictionary<string, GUI.LevelData> challenges)
        {
            for (var i = 0; i < _levels.Length; i++)
            {
                var name = _levels[i].ScriptName;
                if (challenges.ContainsKey(name))
                {
                    var data = challenges[name];
                    if (data != null)
                    {
                        _levels[i].Initialize(GetTrophiesAmount(data));
                    }
                }
            }
        }
        /// <summary>
        /// Progress is read from the profile key script name + "_progress", with default 0. Each
        /// ratio to a tier is clamped to 0..1 and truncated, so it counts 1 only once progress
        /// reaches that tier. With tiers [100, 60, 30] and progress 70 the result is 0 + 1 + 1 = 2.
        /// Without metrics the stored value itself is truncated to an int.
        /// </summary>
        public int GetTrophiesAmount(GUI.LevelData data)
        {
            var cur = ProfileHelper.GetFloatValue(data.ScriptName + "_progress", 0);
            if (data.Metrics != null)
            {
                var gold = (int)(Mathf.Clamp01(cur / data.Metrics.Tiers[0]));
                var silver = (int)(Mathf.Clamp01(cur / data.Metrics.Tiers[1]));
                var bronze = (int)(Mathf.Clamp01(cur / data.Metrics.Tiers[2]));
                return bronze + silver + gold;
            }
            return (int)cur;
        }

        /// <summary>
        /// Level lock states refresh before the map becomes visible. With a transition, both
        /// cameras zoom for 0.5 s and the switch runs after the same 0.5 s delay.
        /// </summary>
        public void SetMode(MenuMapState newState, bool useTransition)
        {
            _isTransitioning = true;
            switch (newState)
            {
                case MenuMapState.MainMenu:
                    if (useTransition)
                    {
                        TransitionFX(true);
                        _camera_Mainmenu.ZoomIn(0.5f);
                        _camera_Campaignmap.ZoomIn(0.5f);
                        DOVirtual.DelayedCall(0.5f, SwitchToMenu);
                    }
                    else
                    {
                        _transitionFX.SetActive(false);
                        SwitchToMenu();
                    }
                    break;
                case MenuMapState.CampaignMap:
                    for (var i = 0; i < _levels.Length; i++)
                    {
                        _levels[i].UpdateLockState();
                    }
                    if (useTransition)
                    {
                        TransitionFX(false);
                        _camera_Mainmenu.ZoomOut(0.5f);
                        _camera_Campaignmap.ZoomOut(0.5f);
                        DOVirtual.DelayedCall(0.5f, SwitchToMap);
                    }
                    else
                    {
                        _transitionFX.SetActive(false);
                        SwitchToMap();
                    }
                    break;
            }
        }
        private void SwitchToMenu()
        {
            _environment_Mainmenu.SetActive(true);
            _camera_Mainmenu.gameObject.SetActive(true);

            _environment_Campaignmap.SetActive(false);
            _camera_Campaignmap.gameObject.SetActive(false);

            _currentMapType = MenuMapState.MainMenu;
            _isTransitioning = false;
        }
        private void SwitchToMap()
        {
            _environment_Mainmenu.SetActive(false);
            _camera_Mainmenu.gameObject.SetActive(false);

            _environment_Campaignmap.SetActive(true);
            _camera_Campaignmap.gameObject.SetActive(true);
            _currentMapType = MenuMapState.CampaignMap;

            _isTransitioning = false;
        }

        /// <summary>
        /// The white image fades in over 0.4 s after a 0.1 s delay, then fades out over 0.4 s, and
        /// the effect object is switched off at 0.9 s. The 0.5 s switch in SetMode therefore lands
        /// at full white. When fading in, the clouds start hidden at opposite offsets and slide to
        /// the centre from 0.5 s, showing as they start. Otherwise they start centred and visible,
        /// slide out over 0.5 s and then hide.
        /// </summary>
        private void TransitionFX(bool fadeIn)
        {
            _transitionFX.SetActive(true);
            Sequence s = DOTween.Sequence();
            s.Append(_transitionFadeWhite.DOFade(1, 0.4f).SetDelay(0.1f))
                .Append(_transitionFadeWhite.DOFade(0, 0.4f))
                .AppendCallback(() => _transitionFX.SetActive(false)).Play().SetEase(Ease.Linear);
            if (fadeIn)
            {
                _cloudLow.gameObject.SetActive(false);
                _cloudTop.gameObject.SetActive(false);
                _cloudLow.anchoredPosition = new Vector3(-960, +540, 0);
                _cloudTop.anchoredPosition = new Vector3(960, -540, 0);
                _cloudLow.DOAnchorPos(Vector3.zero, 0.5f).SetDelay(0.5f).OnStart(() => _cloudLow.gameObject.SetActive(true));
                _cloudTop.DOAnchorPos(Vector3.zero, 0.5f).SetDelay(0.5f).OnStart(() => _cloudTop.gameObject.SetActive(true));
            }
            else
            {
                _cloudLow.anchoredPosition = Vector3.zero;
                _cloudTop.anchoredPosition = Vector3.zero;
                _cloudLow.gameObject.SetActive(true);
                _cloudTop.gameObject.SetActive(true);
                _cloudLow.DOAnchorPos(new Vector3(-960, +540, 0), 0.5f).OnComplete(() => _cloudLow.gameObject.SetActive(false));
                _cloudTop.DOAnchorPos(new Vector3(960, -540, 0), 0.5f).OnComplete(() => _cloudTop.gameObject.SetActive(false));
            }
        }

        /// <summary>
        /// Hover and click handling run only on the campaign map and only when no switch is
        /// pending.
        /// </summary>
        private void Update()
        {
            if (_currentMapType != MenuMapState.CampaignMap)
            {
                return;
            }
            if (_isTransitioning)
            {
                return;
            }
            HandleHovering();
            HandleClicks();
        }
        /// <summary>
        /// Hits on other layers return early and leave hover state as it was. Moving onto a new
        /// collider resets the previous hovered level to Normal. The selected level is never marked
        /// as hovered, and because _currentHit is not updated for it, the check repeats each frame.
        /// A miss clears both the hovered level and the collider.
        /// </summary>
        private void HandleHovering()
        {
            _ray = _camera_Campaignmap.Camera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(_ray, out _hit))
            {
                if (_hit.transform.gameObject.layer != _hitlayer)
                {
                    return;
                }
                if (_hit.collider == _currentHit)
                {
                    return;
                }
                if (_hoveringLevel != null)
                {
                    _hoveringLevel.SetMode(CampaignMap_Level.Mode.Normal);
                }
                // Looks in parents because the hit collider can sit on a child of the level
                // object.
                _hoveringLevel = _hit.transform.GetComponentInParent<CampaignMap_Level>();
                if (_hoveringLevel == _selectedLevel)
                {
                    _hoveringLevel = null;
                    return;
                }
                _hoveringLevel.SetMode(CampaignMap_Level.Mode.Over);
                _currentHit = _hit.collider;
            }
            else
            {
                _currentHit = null;
                if (_hoveringLevel != null)
                {
                    _hoveringLevel.SetMode(CampaignMap_Level.Mode.Normal);
                    _hoveringLevel = null;
                }
            }
        }
        /// <summary>
        /// A left-button release after a camera drag is ignored, so panning does not select.
        /// Otherwise the previous selection returns to Normal and the hovered level becomes the
        /// selected one.
        /// </summary>
        private void HandleClicks()
        {
            if (Input.GetMouseButtonUp(0))
            {
                if (!_camera_Campaignmap.IsDragging)
                {
                    if (_hoveringLevel != null)
                    {
                        if (_selectedLevel != null)
                        {
                            _selectedLevel.SetMode(CampaignMap_Level.Mode.Normal);
                        }
                        _selectedLevel = _hoveringLevel;
                        _hoveringLevel = null;
                        _selectedLevel.SetMode(CampaignMap_Level.Mode.Selected);

                        Debug.Log("MenuMapManager: LevelSelected " + _selectedLevel.LevelType + " @ " + _selectedLevel.ScriptName + " is unlocked? " + _selectedLevel.IsUnlocked);
                        OnLevelSelected?.Invoke(_selectedLevel.LevelType, _selectedLevel.ScriptName, _selectedLevel.IsUnlocked);
                    }
                }
            }
        }
        /// <summary>
        /// Matches levelIndex against each level's LevelID, not its array position. The match is
        /// selected and the camera centred on it, and every other level is reset to Normal. If no
        /// level matches, all become Normal but _selectedLevel keeps its earlier reference.
        /// </summary>
        public void SelectLevel(int levelIndex, bool fireOnSelectedEvent)
        {
            for (var i = 0; i < _levels.Length; i++)
            {
                if (levelIndex == _levels[i].LevelID)
                {
                    _selectedLevel = _levels[i];
                    _selectedLevel.SetMode(CampaignMap_Level.Mode.Selected);
                    _camera_Campaignmap.SetPosition(_selectedLevel.transform.localPosition);
                    
                    if (fireOnSelectedEvent)
                    {
                       OnLevelSelected?.Invoke(_selectedLevel.LevelType, _selectedLevel.ScriptName, _selectedLevel.IsUnlocked);
                    }
                }
                else
                {
                    _levels[i].SetMode(CampaignMap_Level.Mode.Normal);
                }
            }
        }
    }
}
