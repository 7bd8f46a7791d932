/*
 * Shows the current research project as one item with icon, progress and tooltip, or shows a
 * no-selection indicator when there is none. Initialize must run before the other methods, which
 * use the game database and theme it stores; it also resets the area to the empty, unfinished
 * state. SetCurrentProjectAsFinished replaces the cog visual with the finish effect and fixes
 * progress at 100%.
 */
using UnityEngine;
using UnityEngine.Events;
using GalroLio.Assets;

namespace GalroLio.GUI
{
	public class ResearchProjectArea : MonoBehaviour
	{
		[SerializeField]
		private GameObject _noSelectionIndicator;

		[SerializeField]
		private ResearchProjectItem _researchProjectItem;

		[SerializeField]
		private GUIButton _changeButton;

		[SerializeField]
		private GameObject _finishFX;

		[SerializeField]
		private GameObject _cogs;

		private GameDB _gameDB;

		private ResearchPanel _researchPanel;

		private UITheme _theme;

		public void Initialize(GameDB pGameDB, ResearchPanel panel, ResearchPanel.IControl control, UITheme theme)
		{
			_gameDB = pGameDB;
			_researchPanel = panel;
			_theme = theme;
			_researchProjectItem.Initialize();
			UpdateCurrentProject(null);
			_finishFX.SetActive(value: false);
			_cogs.SetActive(value: true);
			_changeButton.OnClick.AddListener(control.OpenResearchWindow);
		}

		public void SetCurrentProjectAsFinished()
		{
			_finishFX.SetActive(value: true);
			_cogs.SetActive(value: false);
			_researchProjectItem.WithProgress(1f, 1f).WithProgressLabel("100%");
		}

		public void UpdateCurrentProject(ResearchProjectModel selectedProject)
		{
			bool flag = selectedProject != null;
			_noSelectionIndicator.SetActive(!flag);
			_researchProjectItem.gameObject.SetActive(flag);
			if (flag)
			{
				Color[] array = new Color[3]
				{
					Color.clear,
					Color.clear,
					Color.clear
				};
				for (int i = 0; i < 3; i++)
				{
					if (selectedProject.TotalResearchData.Length > i)
					{
						array[i] = AssetUtility.GetResearchDataColor(selectedProject.TotalResearchData[i].Type, _theme);
					}
				}
				// TotalProgress is a fraction from 0 to 1, scaled for the label and rounded by the
				// :0 format, so 0.456 shows as "46%".
				_researchProjectItem.WithImage(selectedProject.Project.Icon).WithProgress(flag ? selectedProject.TotalProgress : 0f, 1f).WithProgressLabel($"{(flag ? (selectedProject.TotalProgress * 100f) : 0f):0}%")
					.WithTooltip(AssetUtility.GetResearchProjectTooltip(selectedProject.Project, _gameDB, _theme));
			}
		}
	}
}
