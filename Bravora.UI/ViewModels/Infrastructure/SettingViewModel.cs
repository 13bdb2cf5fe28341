/*
 * Edits CPR scoring limits for the selected dummy type. The constructor loads each value from
 * CoreConfiguration, undoing the config's inverted encodings, and each property setter clamps its
 * input to a fixed or slider-based range. Switching dummy type caches the old type's values by
 * reflection, then applies and saves the new type's defaults, then restores that type's cached
 * values if it has any. SaveConfigs writes all values back with the same encodings, saves them,
 * and tells the manikin controller which dummy is in use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Bravora.Core;
using Bravora.Core.Configuration;
using Bravora.Core.Controllers;
using Bravora.Core.Utils;
using Bravora.UI.Common;
using Bravora.UI.Navigation;
using Bravora.UI.ViewModel;

namespace Bravora.UI.ViewModels.Infrastructure
{
    public class SettingViewModel : PracticeItemViewModel
    {
        private readonly UiConfiguration uiConfig = UiConfiguration.Instance;

        private int paceGaugeFrom;

        private int paceGaugeTo;

        private int volumeChartFrom;

        private int volumeChartTo;

        private int compressionDepth;

        private int compressionRelease;

        private int examMinutes;

        /// <summary>
        /// Per dummy type, the last values shown before switching away; the keys must match public
        /// property names because SaveCache and RestoreCache look them up by reflection.
        /// </summary>
        private Dictionary<ManekenType, Dictionary<string, object>> settingsCache;
        
        public Language Localisation
        {
            get => LanguageLocalisation.getInstance();
            set => OnPropertyChanged("Localisation");
        }

        public SettingViewModel(INavigationService navigationService, IMessenger messenger, IMedicalSystem medicalSystem)
            : base(navigationService, messenger)
        {
            // Both types start with all-null entries, meaning nothing is cached yet.
            settingsCache = new Dictionary<ManekenType, Dictionary<string, object>>
            {
                [ManekenType.Child] = CreateDefaultDictionary(),
                [ManekenType.Adult] = CreateDefaultDictionary()
            };

            PaceGaugeFrom = CoreConfiguration.Default.CprConfiguration.CompressionRateEfficiencyParameter1;
            PaceGaugeTo = CoreConfiguration.Default.CprConfiguration.CompressionRateEfficiencyParameter2;
            VolumeChartFrom = CoreConfiguration.Default.CprConfiguration.VentilationEfficiencyParameter2;
            // The config stores the upper volume limit as 700 minus the value; a stored parameter
            // of 100 shows as 600.
            VolumeChartTo = 700 - CoreConfiguration.Default.CprConfiguration.VentilationEfficiencyParameter1;
            // Depth is stored as 40 minus the value; a stored 15 shows as 25.
            CompressionDepth = 40 - CoreConfiguration.Default.CprConfiguration.DepthEfficiencyParameter;
            CompressionRelease = CoreConfiguration.Default.CprConfiguration.RealeaseEfficiencyParameter;
            ExamMinutes = CoreConfiguration.Default.CprConfiguration.ReanimationMinutes;
            // Assigns the value the getter already returns, so the setter finds no change and does
            // nothing; DefaultParametersCommand is still null at this point anyway.
            SelectedDummyType = CoreConfiguration.Default.ManekenType;

            OnSaveConfigs = new Command(_ => SaveConfigs());
            // Defaults depend on dummy type (for a child: depth 25, release 5, volume 130 to 190)
            // and are saved at once rather than waiting for OnSaveConfigs.
            DefaultParametersCommand = new Command(_ =>
            {
                var isAdult = SelectedDummyType == ManekenType.Adult;
                CompressionDepth = isAdult ? 50 : 25;
                CompressionRelease = isAdult ? 30 : 5;
                VolumeChartFrom = isAdult ? 400 : 130;
                VolumeChartTo = isAdult ? 700 : 190;
                PaceGaugeFrom = 100;
                PaceGaugeTo = 120;
                ExamMinutes = 2;
                SaveConfigs();
            });
            BackCommand = new Command(_ =>
            {
                NavigationService.NavigateTo<DummySelectionViewModel>();
            });
            
            messenger.Register<string>(this, Handler);
            this.medicalSystem = medicalSystem;
        }

        /// <summary>
        /// All seven keys are property names on this class; adding a cached setting means adding
        /// its property name here.
        /// </summary>
        private Dictionary<string,object> CreateDefaultDictionary() =>
            new Dictionary<string, object>
            {
                ["CompressionDepth"] = null,
                ["CompressionRelease"] = null,
                ["PaceGaugeFrom"] = null,
                ["PaceGaugeTo"] = null,
                ["VolumeChartFrom"] = null,
                ["VolumeChartTo"] = null,
                ["ExamMinutes"] = null
            };

        public ICommand OnSaveConfigs { get; }

        public ManekenType SelectedDummyType
        {
            get => CoreConfiguration.Default.ManekenType;
            // The order matters. The old type's values are cached before the configured type
            // changes, and uiConfig is refreshed for the new type before any value is set. Then
            // defaults are applied and saved, and cached values, if any, override them on screen
            // but are not saved until OnSaveConfigs runs.
            set
            {
                if (CoreConfiguration.Default.ManekenType != value)
                {
                    SaveCache(CoreConfiguration.Default.ManekenType);
                    CoreConfiguration.Default.ManekenType = value;
                    uiConfig.UpdateValuesByManekenType();
                    DefaultParametersCommand?.Execute(null);
                    // On a type's first visit every entry is null, so its defaults stay.
                    if (settingsCache[value].Values.Any(obj => obj != null))
                    {
                        RestoreCache(value);
                    }
                    OnPropertyChanged("SelectedDummyType");
                }
            }
        }

        public IEnumerable<ManekenType> DummyTypes => Enum.GetValues(typeof(ManekenType)).Cast<ManekenType>();

        public int ExamMinutes
        {
            get => examMinutes;
            set
            {
                // Limited to 1 through 10 minutes; 0 becomes 1 and 15 becomes 10.
                examMinutes = value < 1 ? 1 : value > 10 ? 10 : value;
                OnPropertyChanged("ExamMinutes");
            }
        }

        public int PaceGaugeFrom
        {
            get => paceGaugeFrom;
            set
            {
                // Held to 80 through 140; 150 becomes 140.
                paceGaugeFrom = value < 80 ? 80 : value > 140 ? 140 : value;
                OnPropertyChanged("PaceGaugeFrom");
            }
        }

        public int PaceGaugeTo
        {
            get => paceGaugeTo;
            set
            {
                paceGaugeTo = value < 80 ? 80 : value > 140 ? 140 : value;
                OnPropertyChanged("PaceGaugeTo");
            }
        }

        public int VolumeChartFrom
        {
            get => volumeChartFrom;
            set
            {
                // The upper bound is read from uiConfig on every set.
                volumeChartFrom = value < 0 ? 0 : value > uiConfig.VentilationSliderRange ? uiConfig.VentilationSliderRange : value;
                OnPropertyChanged("VolumeChartFrom");
            }
        }

        public int VolumeChartTo
        {
            get => volumeChartTo;
            set
            {
                volumeChartTo = value < 0 ? 0 : value > uiConfig.VentilationSliderRange ? uiConfig.VentilationSliderRange : value;
                OnPropertyChanged("VolumeChartTo");
            }
        }

        public int CompressionDepth
        {
            get => compressionDepth;
            set
            {
                // Depth and release share the compression slider's upper bound.
                compressionDepth = value < 0 ? 0 : value > uiConfig.CompressionSliderRange ? uiConfig.CompressionSliderRange : value;
                OnPropertyChanged("CompressionDepth");
            }
        }

        public int CompressionRelease
        {
            get => compressionRelease;
            set
            {
                compressionRelease = value < 0 ? 0 : value > uiConfig.CompressionSliderRange ? uiConfig.CompressionSliderRange : value;
                OnPropertyChanged("CompressionRelease");
            }
        }

        public ICommand BackCommand { get; }

        public ICommand DefaultParametersCommand { get; }
        
        private readonly IMedicalSystem medicalSystem;

        /// <summary>
        /// Reads each cached key's property through reflection, storing the boxed int.
        /// </summary>
        private void SaveCache(ManekenType dummyType)
        {
            settingsCache[dummyType].Keys.ToList().ForEach(propName =>
            {
                settingsCache[dummyType][propName] = GetType()
                    .GetProperty(propName)
                    .GetValue(this);
            });
        }

        private void RestoreCache(ManekenType dummyType)
        {
            settingsCache[dummyType].Keys.ToList().ForEach(propName =>
            {
                // Writes back through the public setters, so the values are clamped again.
                GetType().GetProperty(propName).SetValue(this, settingsCache[dummyType][propName]);
            });
        }

        /// <summary>
        /// Any string containing "ChangeLanguage" refreshes the Localisation bindings.
        /// </summary>
        private void Handler(string obj)
        {
            if (obj.Contains("ChangeLanguage"))
                Localisation = new Language();
        }

        /// <summary>
        /// Mirrors the constructor's mapping in reverse, then persists it and sends the dummy type
        /// to the manikin controller.
        /// </summary>
        private void SaveConfigs()
        {
            CoreConfiguration.Default.CprConfiguration.CompressionRateEfficiencyParameter1 = paceGaugeFrom;
            CoreConfiguration.Default.CprConfiguration.CompressionRateEfficiencyParameter2 = paceGaugeTo;
            CoreConfiguration.Default.CprConfiguration.VentilationEfficiencyParameter2 = VolumeChartFrom;
            // A shown upper volume of 600 is stored as 700 - 600 = 100.
            CoreConfiguration.Default.CprConfiguration.VentilationEfficiencyParameter1 = 700 - VolumeChartTo;
            // A depth of 25 is stored as 40 - 25 = 15; depths above 40 store negatives.
            CoreConfiguration.Default.CprConfiguration.DepthEfficiencyParameter = 40 - CompressionDepth;
            CoreConfiguration.Default.CprConfiguration.RealeaseEfficiencyParameter = CompressionRelease;
            CoreConfiguration.Default.CprConfiguration.ReanimationMinutes = ExamMinutes;
            CoreConfiguration.Default.ManekenType = SelectedDummyType;
            CoreConfiguration.Default.Save();
            // Child sends CHILD; every other type sends ADULT.
            medicalSystem.Controller<ManekenController>().Send(SelectedDummyType == ManekenType.Child ? Commands.CHILD : Commands.ADULT);
        }
    }
}
