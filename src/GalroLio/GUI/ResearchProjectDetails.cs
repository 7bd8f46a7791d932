/*
 * Fills a details view for a selected research project. Icons, texts, progress and the start
 * button change according to whether the project is in progress, can be started or is finished.
 * Initialize must be called first: it builds the pooled unlock list and routes start-button clicks
 * to ResearchStarted, which holds an empty delegate so raising it needs no null check. SetProject
 * with null shows the no-selection state. Otherwise it rebuilds the unlock list from the project's
 * buildables, modules and product types, then forces an immediate layout rebuild.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Localization;
using GalroLio.Assets;
using GalroLio.Utilities;

namespace GalroLio.GUI
{
	public class ResearchProjectDetails : MonoBehaviour
	{
		[Header("Base Information")]
		[SerializeField]
		private GameObject _projectArea;

		[SerializeField]
		private Image _projectImage;

		[SerializeField]
		private TMP_Text _projectName;

		[SerializeField]
		private TMP_Text _projectDescription;

		[SerializeField]
		private ProgressBar _progressBar;

		[SerializeField]
		private GameObject _noSelectionIndicator;

		[SerializeField]
		private RectTransform _listLayoutContainter;

		[SerializeField]
		private Image _beakerIcon;

		[SerializeField]
		private Image _lockIcon;

		[SerializeField]
		private TextMeshProUGUI _remainingResearchPointsText;

		[SerializeField]
		private TextMeshProUGUI _progressPercentageText;

		[Header("Project Launch")]
		[SerializeField]
		private GUIButton _startResearchButton;

		[Header("Details Area")]
		[SerializeField]
		private GameObject _currentDetails;

		[SerializeField]
		private RectTransform _unlockContentRect;

		[SerializeField]
		private CraftingItem _unlockListItem;

		private GUIList<CraftingItem> _unlockList;

		private AssetCollection _assets;

		private GameDB _gameDB;

		private UITheme _theme;

		public event Action ResearchStarted = delegate
		{
		};

		public void Initialize(AssetCollection assetCollection, GameDB gameDB, UITheme theme)
		{
			_assets = assetCollection;
			_gameDB = gameDB;
			_theme = theme;
			_unlockList = new GUIList<CraftingItem>(_unlockContentRect, _unlockListItem.Pooled(null));
			_startResearchButton.OnClick.AddListener(delegate
			{
				this.ResearchStarted();
			});
		}

		public void SetProject(ResearchProjectModel model, bool inProgress = false, bool canBeStarted = false, bool isFinished = false)
		{
			if (model != null)
			{
				_currentDetails.SetActive(value: true);
				_noSelectionIndicator.SetActive(value: false);
				// The flags combine into visible states. In progress and not finished shows the
				// bar, the percentage and the beaker. Startable shows the beaker, the remaining
				// points and a clickable button. Finished hides the bar and the start button. If
				// none of the three flags is set, the lock shows and the icon is dimmed to alpha
				// 0.25.
				_progressBar.gameObject.SetActive(inProgress && !isFinished);
				_projectArea.gameObject.SetActive(value: true);
				_projectImage.sprite = model.Project.Icon;
				_projectName.text = model.Project.Name;
				_projectDescription.text = model.Project.Description;
				_progressBar.SetProgress(model.TotalProgress, 1f, true);
				_progressBar.SetLabel(Localizer.Instance["LBL_InProgress"]);
				_beakerIcon.gameObject.SetActive(canBeStarted || (inProgress && !isFinished));
				_lockIcon.gameObject.SetActive(!canBeStarted && !inProgress && !isFinished);
				_projectImage.color = new Color(1f, 1f, 1f, canBeStarted || inProgress || isFinished ? 1f : 0.25f);
				_remainingResearchPointsText.gameObject.SetActive(canBeStarted || (inProgress && !isFinished));
				_progressPercentageText.gameObject.SetActive(inProgress && !isFinished);
				// Progress is a 0 to 1 fraction, so 0.3 is shown as "30%".
				_progressPercentageText.text = $"{(model.TotalProgress * 100f):0}%";
				_remainingResearchPointsText.text = model.GetTotalRemainingAmount().ToString();
				_startResearchButton.interactable = canBeStarted;
				// The button is visible for any project that is neither running nor finished, but
				// it can be clicked only when canBeStarted is true.
				_startResearchButton.gameObject.SetActive(!inProgress && !isFinished);
				UpdateUnlockList(model.Project);
				// The layout is rebuilt at once so the container's size matches the new texts and
				// unlock entries, rather than waiting for a later layout pass.
				LayoutRebuilder.ForceRebuildLayoutImmediate(_listLayoutContainter);
			}
			else
			{
				_currentDetails.SetActive(value: false);
				_projectArea.gameObject.SetActive(value: false);
				_noSelectionIndicator.SetActive(value: true);
				_progressBar.gameObject.SetActive(value: false);
				_remainingResearchPointsText.gameObject.SetActive(value: false);
				_progressPercentageText.gameObject.SetActive(value: false);
				_unlockList.Clear();
				_projectName.text = Localizer.Instance["RES_NoActiveProject"];
				_projectDescription.text = string.Empty;
				_startResearchButton.interactable = false;
				// With no project the start button stays visible but cannot be clicked.
				_startResearchButton.gameObject.SetActive(value: true);
			}
		}

		private void UpdateUnlockList(ResearchProject project)
		{
			// Old entries are removed first so that switching projects does not add to the
			// previous list.
			_unlockList.Clear();
			for (int i = 0; i < project.UnlocksBuildables.Length; i++)
			{
				// Each buildable ID indexes both the icon property manifest and the object type
				// manifest, so it must be a valid index into both. The sprite is then looked up by
				// the icon's asset ID.
				IconPropertyManifest iconPropertyManifest = _gameDB.Manifest.IconProperties[(int)project.UnlocksBuildables[i]];
				Sprite materialSprite = _gameDB.Assets.Sprites.Find(iconPropertyManifest.IconAssetID);
				_unlockList.Add(false).WithAmount(0, false).WithMaterialSprite(materialSprite)
					.WithTooltip(_gameDB.Manifest.ObjectTypes[(int)project.UnlocksBuildables[i]].Name);
			}
			// Entries are added in a fixed order: buildables first, then modules, then product
			// types.
			for (int j = 0; j < project.UnlocksModules.Length; j++)
			{
				Module module = project.UnlocksModules[j];
				_unlockList.Add(false).WithAmount(0, false).WithMaterialSprite(module.Icon)
					.WithTooltip(AssetUtility.GetModuleTooltip(module, 0f));
			}
			for (int k = 0; k < project.UnlocksProductTypes.Length; k++)
			{
				ProductType productType = project.UnlocksProductTypes[k];
				_unlockList.Add(false).WithAmount(0, false).WithMaterialSprite(productType.Icon)
					.WithTooltip(productType.Name);
			}
		}
	}
}
