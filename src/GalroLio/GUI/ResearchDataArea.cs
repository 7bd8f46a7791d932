/*
 * Lets the player pick one of the selected research project's required sampling data types and an
 * amount, then start or cancel research through ResearchPanel.IControl. UpdateDataStorageState
 * must be called with a project before widget selection works, because the lookups read the stored
 * project and storage models. Selecting a widget checks the remaining requirement and the stock of
 * that type, and then either enables the slider and research button with a capped range or
 * disables them. The slider writes the chosen amount into _currentDataAmount, which StartResearch
 * sends with the selected type.
 */
using System;
using Utilities.Localization;
using GalroLio.Assets;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class ResearchDataArea : MonoBehaviour
    {
        [SerializeField] private GUIButton _researchButton;
        [SerializeField] private GameObject _progress;
        [SerializeField] private ProgressBar _progressBar;
        [SerializeField] private GUIButton _cancelButton;
        [SerializeField] private SettingSlider _amountSlider;
        [SerializeField] private DataAmountWidget[] _dataAmountWidgets;

        private ResearchProjectModel _currentProjectModel;
        private DataStorageModel _currentStorageModel;
        private ResearchPanel _researchPanel;
        private ResearchPanel.IControl _control;
        /// <summary>
        /// A value of 0 means no type has been selected yet, and UpdateDataStorageState then picks
        /// the first required type.
        /// </summary>
        private ushort _currentDataType;
        private int _currentDataAmount;
        private const int NO_INDEX = -1;
        
        
        public void Initialize(ResearchPanel.IControl control, GameDB gameDB, ResearchPanel panel)
        {
            _researchPanel = panel;
            _control = control;
            for(int i=0; i<_dataAmountWidgets.Length; ++i)
            {
                _dataAmountWidgets[i].Initialize(gameDB);
                _dataAmountWidgets[i].DataWidgetSelected += DataWidgetSelected;
            }

            _cancelButton.OnClick.AddListener(CancelResearch);
            _researchButton.OnClick.AddListener(StartResearch);
            // Removing the handler before adding it keeps a single slider subscription if
            // Initialize runs more than once.
            _amountSlider.OnSettingIsChangingInt -= SliderAmountChanged;
            _amountSlider.OnSettingIsChangingInt += SliderAmountChanged;
            _currentDataType = 0;
            _currentDataAmount = 0;
            InteractableResearchOptions(false);
        }


        /// <summary>
        /// Linear search for the first remaining-data entry of a type; it returns -1 when the
        /// project needs none of that type.
        /// </summary>
        private int FindRemainingSamplingDataIndex(ushort pDataTypeID)
        {
            for (int i = 0; i < _currentProjectModel.RemainingResearchData.Length; ++i)
            {
                var sampling = _currentProjectModel.RemainingResearchData[i];
                if (sampling.Type.ID == pDataTypeID)
                {
                    return i;
                }
            }

            return NO_INDEX;
        } 
        
        private int FindStoredDataAmountIndex(ushort pDataTypeID)
        {
            for (int i = 0; i < _currentStorageModel.DataAmounts.Length; ++i)
            {
                var sampling = _currentStorageModel.DataAmounts[i];
                if (sampling.Type.ID == pDataTypeID)
                {
                    return i;
                }
            }

            return NO_INDEX;
        }

        /// <summary>
        /// Every exit leaves the controls disabled unless the project still needs this type and
        /// storage holds some of it. The type is remembered even when the controls end up disabled.
        /// </summary>
        private void DataWidgetSelected(ushort pDataTypeID)
        {
            _currentDataType = pDataTypeID;
            
            int remainingIndex = this.FindRemainingSamplingDataIndex(_currentDataType);
            if (remainingIndex == NO_INDEX)//finish
            {
                InteractableResearchOptions(false);
                return;
            }
            
            //Remaining is 0 so need skip
            var currentRemainingSample = _currentProjectModel.RemainingResearchData[remainingIndex];
            if (currentRemainingSample.Amount == 0)
            {
                InteractableResearchOptions(false);
                return;
            }

            int storageIndex = FindStoredDataAmountIndex(_currentDataType);
            if (storageIndex == NO_INDEX)//finish
            {
                InteractableResearchOptions(false);
                return;
            }
            
            var currentStorageModel = _currentStorageModel.DataAmounts[storageIndex];
            if (currentStorageModel.Amount > 0)
            {
                // The slider cap is the smaller of stock and remainder, at most 255 (the message
                // sends a byte). Example: 5 stored with 3 remaining caps it at 3.
                var max = Math.Min(currentStorageModel.Amount, currentRemainingSample.Amount);
                InteractableResearchOptions(true, Math.Min((uint)max, byte.MaxValue));
                return;
            }
            
            InteractableResearchOptions(false);
        }

        /// <summary>
        /// Enabling resets the chosen amount to 1 and passes maxAmount to the slider. Disabling
        /// sets the amount to 0 with zero bounds. The research button follows the slider's
        /// interactable state.
        /// </summary>
        private void InteractableResearchOptions(bool interactable, uint maxAmount = 0)
        {
            if (interactable)
            {
                _currentDataAmount = 1;
                _amountSlider.Initialize(
                    Localizer.Instance["G_amount"],
                    1,
                    maxAmount,
                    1,
                    1,
                    _currentDataAmount);
            }
            else
            {
                _currentDataAmount = 0;
                _amountSlider.Initialize(
                    Localizer.Instance["G_amount"],
                    0,
                    0,
                    1,
                    1,
                    0);
            }
            
            _amountSlider.Interactable = interactable;
            _researchButton.interactable = interactable;
        }

        /// <summary>
        /// Marks the widgets of the currently selected data type complete and disables the amount
        /// controls.
        /// </summary>
        public void SetCurrentProjectAsFinished()
        {
            for (int i = 0; i < _dataAmountWidgets.Length; ++i)
            {
                if (_dataAmountWidgets[i].DataTypeID == _currentDataType)
                {
                    _dataAmountWidgets[i].SetAsComplete();
                }
            }
            
            InteractableResearchOptions(false);
        }

        /// <summary>
        /// Storage updates are ignored until a project has been supplied through the two-argument
        /// overload.
        /// </summary>
        public void UpdateDataStorageState(DataStorageModel storageModel)
        {
            if (this._currentProjectModel != null)
            {
                this.UpdateDataStorageState(storageModel, _currentProjectModel);
            }
        }
        
        public void TaskQueueUpdated(byte amount)
        {
            _amountSlider.SetSliderValue(amount);
        }

        /// <summary>
        /// Widgets past the project's required data count are hidden and untoggled, and the rest
        /// are filled in order. RemainingResearchData is read at the same index as RequiredData, so
        /// the two arrays must line up, and there must be at least as many widgets as required
        /// entries.
        /// </summary>
        public void UpdateDataStorageState(DataStorageModel storageModel, ResearchProjectModel projectModel)
        {
            this._currentProjectModel = projectModel;
            this._currentStorageModel = storageModel;
            
            // Set sampling data progress for the currently selected project

            int i;
            for (i = 0; i < _dataAmountWidgets.Length; ++i)
            {
                if (i >= projectModel.Project.RequiredData.Length)
                {
                    _dataAmountWidgets[i].gameObject.SetActive(false);
                    _dataAmountWidgets[i].SetToggleState(false);
                }
            }

            bool selected = false;
            for (i = 0; i < projectModel.Project.RequiredData.Length; ++i)
            {
                _dataAmountWidgets[i].gameObject.SetActive(true);

                // Set data desc and progress
                ushort typeID = projectModel.Project.RequiredData[i].Type.ID;
                _dataAmountWidgets[i].UpdateSamplingData(
                    projectModel.Project.RequiredData[i],
                    projectModel.RemainingResearchData[i].Amount,
                    _researchPanel.GetResearchColorFromID(typeID));


                // The previous type stays selected when the project still requires it. With no
                // type selected, the first widget matches and its selection sets _currentDataType,
                // so later widgets no longer match. Example: with types 3 and 5 and a current type
                // of 5, the second widget is selected.
                if (_currentDataType == typeID || _currentDataType == 0)
                {
                    DataWidgetSelected(typeID);
                    _dataAmountWidgets[i].SetToggleState(true);
                    selected = true;
                }
            }
            
            // If the previous type is not required by this project, selection falls back to the
            // first required type; this assumes at least one required entry.
            if (!selected)
            {
                DataWidgetSelected(projectModel.Project.RequiredData[0].Type.ID);
                _dataAmountWidgets[0].SetToggleState(true);
            }
        }
        
        public void SetTime(float timePassed, float researchDuration)
        {
            _progressBar.SetTime(timePassed, researchDuration);
        }
        
        private void SliderAmountChanged(int amount)
        {
            _currentDataAmount = amount;
        }

        /// <summary>
        /// The slider is locked while researching, the progress bar shows only while researching,
        /// and the research button shows only while idle.
        /// </summary>
        public void SetMode(engineflats.ResearchStationMode mode, ushort currentSamplingData)
        {
            _amountSlider.Interactable = (mode != engineflats.ResearchStationMode.Researching);
            _progress.SetActive(mode == engineflats.ResearchStationMode.Researching);
            _researchButton.gameObject.SetActive(mode == engineflats.ResearchStationMode.Idle);
        }

        private void StartResearch()
        {
            // The slider never goes above 255, so the cast to byte keeps the amount.
            this._control.StartResearch(_currentDataType, (byte)_currentDataAmount);
        }

        private void CancelResearch()
        {
            this._control.CancelResearch();
        }

        /// <summary>
        /// Update Sampling data state for currently selected project view
        /// </summary>
        internal void UpdateSelectedProject(ResearchProjectModel projectModel, DataStorageModel currentDataStorage)
        {
              
            // A type that is in storage counts as interactable only if the project still needs
            // some of it and the stock is non-zero. A type absent from storage counts whenever
            // some is still needed. Widgets whose type the project does not list stay
            // non-interactable, and so do all widgets when projectModel is null.
            for (int i = 0; i < _dataAmountWidgets.Length; ++i)
            {
                _dataAmountWidgets[i].Interactable = false;

                if (projectModel != null)
                {
                    for (int j = 0; j < projectModel.RemainingResearchData.Length; ++j)
                    {
                        if (_dataAmountWidgets[i].DataTypeID == projectModel.RemainingResearchData[j].Type.ID)
                        {
                           
                            if (currentDataStorage.FindData(projectModel.RemainingResearchData[j].Type, out var dataAmount))
                            {
                                _dataAmountWidgets[i].Interactable = (projectModel.RemainingResearchData[j].Amount > 0 && dataAmount.Amount != 0);
                            }
                            else
                            {
                                _dataAmountWidgets[i].Interactable = (projectModel.RemainingResearchData[j].Amount != 0);
                            }

                            // Only the first remaining entry of a matching type is used.
                            break;
                        }
                    }
                }
            }
        }
    }
}
