/*
 * Exposes the live and replayed results of one training dummy to WPF bindings, raising
 * PropertyChanged from most setters so the view refreshes. Initialize builds a SnapshotCashe and
 * subscribes to its three events. Real-time readings update the sliders and the session clock.
 * Mark snapshots update efficiencies, averages and the derived text properties. Chart batches are
 * rescaled and appended to DataValues. SetFullSession instead rebuilds DataValues from a finished
 * CprSession using the same compression scaling, and IsMultiDummy selects the vertical spacing for
 * both chart paths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using GalaSoft.MvvmLight.Threading;
using Bravora.Core.Configuration;
using Bravora.Domain;
using Bravora.Domain.Session;
using Bravora.Domain.Snapshot;
using Bravora.UI.Common;

namespace Bravora.UI.ViewModels
{
    
    public class DummyViewModel:INotifyPropertyChanged
    {
        /// <summary>
        /// The getter always returns the current language singleton. The setter discards its value
        /// and only raises a change notification named after this property, which makes bindings
        /// re-read the localized texts.
        /// </summary>
        public Language Localisation { get => LanguageLocalisation.getInstance(); set => OnPropertyChanged(); }
        /// <summary>
        /// Created and wired to the three handlers in Initialize, which both constructors call, so
        /// it is set once construction finishes. CleanCharts clears it together with DataValues.
        /// </summary>
        public SnapshotCashe Cashe;

        /// <summary>
        /// When true, MultiDummyChartEmptySpace is used instead of SingleDummyChartEmptySpace to
        /// convert compression values to chart coordinates, both in SetFullSession and in the
        /// chart-draw handler.
        /// </summary>
        public bool IsMultiDummy = false;
        private string volumeSliderFrom;
        private string volumeSliderTo;
        private int paceGaugeFrom;
        private int paceGaugeTo;
        private int sliderCurrentCompression;
        private readonly int deletingDotsCount = Properties.Settings.Default.DeletingDotsCount;
        private readonly UiConfiguration uiConfig = UiConfiguration.Instance;
        private double defaultPace = 70;
        
        /// <summary>
        /// Starts at 80, the same number as the first Clamp argument used when mark snapshots
        /// update it.
        /// </summary>
        private int compressionPaceGuage =80;
        private Stopwatch sw = Stopwatch.StartNew();
        private bool isSelected;
        private string dummyName;
        private bool isConnectionAvailable;
        private int avgDepth;
        private int avgVolume;
        private float avgVentilationRate;
        private int releaseQuality;
        private int compressionPaceQuality;
        private int handPositionQuality;
        private int depthQuality;
        private int compressionPace;
        private int currentCompression;
        private int compressionRate;
        private int currentVolume;
        private float ventilationRate;
        private int fractionTime;
        private int compressionEfficiency;
        private int volumeEfficiency;
        private int fractionEfficiency;
        private int totalEfficiency;
        private string isDummyAlived;
        private bool isDummyAliveShown;
        private int cyclesNumber;
        private string sessionTime;
        private int lastVolume;
        private string studentName;
        private string studentGroup;
        private string min;
        private string mm;
        private string avgVolumeMessage;
        private string fractionTameMessage;

        /// <summary>
        /// Display text built by the AvgDepth setter. For example, 52 becomes "52 " followed by the
        /// localized Mm text.
        /// </summary>
        public string Mm
        {
            get => mm;
            set
            {
                mm = value;
                OnPropertyChanged(nameof(Mm));
            }
        }

        /// <summary>
        /// Display text built by the CompressionPace setter. A pace of 110 gives "110 / " followed
        /// by the localized Min text.
        /// </summary>
        public string Min
        {
            get => min;
            set
            {
                min = value;
                OnPropertyChanged(nameof(Min));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Chart points bound by the view. SetFullSession replaces the whole content, while the
        /// chart-draw handler appends to it and trims from the front. Because the property is
        /// get-only, one collection instance lasts for the life of the view model.
        /// </summary>
        public ObservableRangeCollection<ChartDataModel> DataValues { get;  } = new ObservableRangeCollection<ChartDataModel>();
        public int LastVolume
        {
            get => lastVolume;
            set
            {
                lastVolume = value;
                OnPropertyChanged(nameof(LastVolume));
            }
        }
        public string IsDummyAlived
        {
            get => isDummyAlived;
            set
            {
                isDummyAlived = value;
                OnPropertyChanged(nameof(IsDummyAlived));
            }
        }
        public bool IsDummyAliveShown
        {
            get => isDummyAliveShown;
            set
            {
                isDummyAliveShown = value;
                OnPropertyChanged(nameof(IsDummyAliveShown));
            }
        }
        public string VolumeSliderFrom
        {
            get => volumeSliderFrom;
            set
            {
                volumeSliderFrom = value;
                OnPropertyChanged(nameof(VolumeSliderFrom));
            }
        }
        
        public string VolumeSliderTo
        {
            get => volumeSliderTo;
            set
            {
                volumeSliderTo = value;
                OnPropertyChanged(nameof(VolumeSliderTo));
            }
        }
        
        public int PaceGaugeFrom
        {
            get => paceGaugeFrom;
            set
            {
                paceGaugeFrom = value;
                OnPropertyChanged(nameof(PaceGaugeFrom));
            }
        }
        
        public int PaceGaugeTo
        {
            get => paceGaugeTo;
            set
            {
                paceGaugeTo = value;
                OnPropertyChanged(nameof(PaceGaugeTo));
            }
        }

        public int CompressionPaceGuage
        {
            get => compressionPaceGuage;
            set
            {
                compressionPaceGuage = value;
                // Writes each gauge value to the console. This happens on every mark snapshot.
                Console.WriteLine(value);
                OnPropertyChanged(nameof(CompressionPaceGuage));
            }
        }

        /// <summary>
        /// Set from real-time snapshots as CompressionSliderRange minus the current compression, so
        /// this value falls as the raw compression rises.
        /// </summary>
        public int SliderCurrentCompression
        {
            get => sliderCurrentCompression;
            set
            {
                sliderCurrentCompression = value;
                OnPropertyChanged(nameof(SliderCurrentCompression));
            }
        }

        public string SessionTime
        {
            get => sessionTime;
            set
            {
                sessionTime = value;
                OnPropertyChanged(nameof(SessionTime));
            }
        }

        public string DummyName
        {
            get => dummyName;
            set
            {
                dummyName = value;
                OnPropertyChanged(nameof(DummyName));
            }
        }
        /// <summary>
        /// Plain auto-property that, unlike its neighbours, raises no change notification, so later
        /// changes are not announced to bindings.
        /// </summary>
        public bool IsAvailable { get; set; }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Also not announced. The second constructor fills it from the connection flag.
        /// </summary>
        public string ConnectionStatus { get; set; }

        public bool IsConnectionAvailable
        {
            get => isConnectionAvailable;
            set
            {
                isConnectionAvailable = value;
                OnPropertyChanged(nameof(IsConnectionAvailable));
            }
        }

        public int CompressionPace
        {
            get => compressionPace;
            set
            {
                compressionPace = value;
                Min = CompressionPace.ToString()+" / "+LanguageLocalisation.getInstance().Min;
                OnPropertyChanged(nameof(CompressionPace));
            }
        }

        public int CurrentCompression
        {
            get => currentCompression;
            set
            {
                currentCompression = value;
                OnPropertyChanged(nameof(CurrentCompression));
            }
        }

        public int CompressionRate
        {
            get => compressionRate;
            set
            {
                compressionRate = value;
                OnPropertyChanged(nameof(CompressionRate));
            }
        }

        public int CurrentVolume
        {
            get => currentVolume;
            set
            {
                currentVolume = value;
                OnPropertyChanged(nameof(CurrentVolume));
            }
        }

        public float VentilationRate
        {
            get => ventilationRate;
            set
            {
                ventilationRate = value;
                OnPropertyChanged(nameof(VentilationRate));
                // VentilationRateString has no setter of its own, so this is the only place its
                // change is announced.
                OnPropertyChanged(nameof(VentilationRateString));
            }
        }

        public string VentilationRateString
        {
            // Built from the rounded AvgVentilationRate rather than from VentilationRate, even
            // though only the VentilationRate setter announces it.
            get => Localisation.VentilationRate+" : "+AvgVentilationRate.ToString()+" "+Localisation.Mls;
            
        }
        public int CompressionEfficiency
        {
            get => compressionEfficiency;
            set
            {
                compressionEfficiency = value;
                OnPropertyChanged(nameof(CompressionEfficiency));
            }
        }

        public int CyclesNumber
        {
            get => cyclesNumber;
            set
            {
                cyclesNumber = value;
                OnPropertyChanged(nameof(CyclesNumber));
            }
        }

        public int FractionTime
        {
            get => fractionTime;
            set
            {
                fractionTime = value;
                // Keeps FractionTameMessage in step with the value. For example, 12 becomes "12 "
                // plus the localized Sec text.
                FractionTameMessage = FractionTime.ToString()+" "+LanguageLocalisation.getInstance().Sec;
                OnPropertyChanged(nameof(FractionTime));
            }
        }

        public int TotalEfficiency
        {
            get => totalEfficiency;
            set
            {
                totalEfficiency = value;
                OnPropertyChanged(nameof(TotalEfficiency));
            }
        }

        public int VolumeEfficiency
        {
            get => volumeEfficiency;
            set
            {
                volumeEfficiency = value;
                OnPropertyChanged(nameof(VolumeEfficiency));
            }
        }

        public int FractionEfficiency
        {
            get => fractionEfficiency;
            set
            {
                fractionEfficiency = value;
                OnPropertyChanged(nameof(FractionEfficiency));
            }
        }

        public int AvgDepth
        {
            get => avgDepth;
            set
            {
                avgDepth = value;
                Mm = AvgDepth.ToString()+" "+LanguageLocalisation.getInstance().Mm;
                OnPropertyChanged(nameof(AvgDepth));
            }
        }

        public string AvgVolumeMessage
        {
            get => avgVolumeMessage;
            set
            {
                avgVolumeMessage = value;
                OnPropertyChanged(nameof(AvgVolumeMessage));
            }
        }

        public int AvgVolume
        {
            get => avgVolume;
            set
            {
                avgVolume = value;
                // Rebuilds AvgVolumeMessage on every assignment. For example, 450 gives the
                // localized AverageVolume label, then " : 450 ", then the localized Ml text.
                AvgVolumeMessage = LanguageLocalisation.getInstance().AverageVolume+" : "+AvgVolume.ToString()+" "+LanguageLocalisation.getInstance().Ml;
                OnPropertyChanged(nameof(AvgVolume));
                
                
            }
        }

        public float AvgVentilationRate
        {
            // Reads round the stored value to two decimals, so 12.3456 reads as 12.35, while the
            // field itself keeps full precision.
            get => (float)Math.Round(avgVentilationRate,2);
            set
            {
                avgVentilationRate = value;
                OnPropertyChanged(nameof(AvgVentilationRate));
            }
        }

        public int ReleaseQuality
        {
            get => releaseQuality;
            set
            {
                releaseQuality = value;
                OnPropertyChanged(nameof(ReleaseQuality));
            }
        }

        public int CompressionPaceQuality
        {
            get => compressionPaceQuality;
            set
            {
                compressionPaceQuality = value;
                OnPropertyChanged(nameof(CompressionPaceQuality));
            }
        }

        public string FractionTameMessage
        {
            get => fractionTameMessage;
            set
            {
                fractionTameMessage = value;
                OnPropertyChanged(nameof(FractionTameMessage));
            }
        }
        public int DepthQuality
        {
            get => depthQuality;
            set
            {
                depthQuality = value;
                OnPropertyChanged(nameof(DepthQuality));
            }
        }

        public int HandPositionQuality
        {
            get => handPositionQuality;
            set
            {
                handPositionQuality = value;
                OnPropertyChanged(nameof(HandPositionQuality));
            }
        }
        

        /// <summary>
        /// Set only by the constructors, so it needs no change notification.
        /// </summary>
        public string Id { get; private set; }
        public string StudentName
        {
            get
            {
                return studentName;
            }
            set
            {
                studentName = value;
                OnPropertyChanged(nameof(StudentName));
            }
        }
        public string StudentGroup
        {
            get
            {
                return studentGroup;
            }
            set
            {
                studentGroup = value;
                OnPropertyChanged(nameof(StudentGroup));
            }
        }

        /// <summary>
        /// Initialize runs first, so the cache and gauge bounds exist before the id is assigned.
        /// </summary>
        public DummyViewModel(string id)
        {
            Initialize();
            Id = id;
        }

        public DummyViewModel(string id, bool isConnectionAvailable, string dummyName, bool isAvaliable)
        {
            Initialize();
            Id = id;
            DummyName = dummyName;
            IsConnectionAvailable = isConnectionAvailable;
            // The status text is the localized connection message only when a connection is
            // available, and an empty string otherwise.
            ConnectionStatus = isConnectionAvailable ? LanguageLocalisation.getInstance().DummySelectionConnectionStatus : "";
            IsAvailable = isAvaliable;
        }

        public override string ToString()
        {
            return DummyName;
        }

        /// <summary>
        /// Empties the displayed points and the snapshot cache together.
        /// </summary>
        public void CleanCharts()
        {
            DataValues.Clear();
            Cashe.Clear();
        }

        /// <summary>
        /// Rebuilds the chart from a complete session. Every data point of every action in every
        /// cycle is converted to chart coordinates, with its time taken relative to the session
        /// start. The list then goes through Interpolator, and the result replaces DataValues
        /// entirely rather than being appended.
        /// </summary>
        public void SetFullSession(CprSession resulSession)
        {
           var charts= new List<ChartDataModel>();
            var startTime = resulSession.StartTime;

            foreach (var cycle in resulSession.Cycles)
            {
                foreach (var cprAction in cycle.CprActions)
                {
                    foreach (var e in cprAction.Data)
                    {
                        double compression;
                        if (IsMultiDummy)
                        {
                            // Compression is inverted and shifted. With, say,
                            // CompressionChartHeight 200, CompressionChartCoef 2,
                            // VentilationChartHeight 100 and an empty space of 10, a compression
                            // of 30 maps to 200 - 60 + 100 + 10 = 250, so larger compressions give
                            // smaller values.
                            compression = uiConfig.CompressionChartHeight - e.Compression * uiConfig.CompressionChartCoef +
                                          uiConfig.VentilationChartHeight + uiConfig.MultiDummyChartEmptySpace;
                        }
                        else
                        {
                            compression =
                                uiConfig.CompressionChartHeight - e.Compression * uiConfig.CompressionChartCoef +
                                uiConfig.VentilationChartHeight + uiConfig.SingleDummyChartEmptySpace;
                        }

                        var timeNullable = e.DateTime - startTime;
                        // Points whose time difference comes out null are skipped rather than
                        // plotted, which keeps the cast below from failing.
                        if (timeNullable != null)
                        {
                            var viewItem = new ChartDataModel
                            {
                                Time = ((TimeSpan)timeNullable).ToDateTime(),
                                Compression =compression,
                                Volume = e.Ventilation*uiConfig.VentilationChartCoef,
                            };
                            charts.Add(viewItem);
                        }
                    }
                }
            }

            charts = Interpolator.Interpolate(charts);
            // Clearing first means any live points the chart-draw handler had appended are
            // replaced, not mixed with the session data.
            DataValues.Clear();
            
            DataValues.AddRange(charts);
        }

        /// <summary>
        /// Gauge bounds come straight from the CPR configuration. The volume slider's lower label
        /// is VentilationEfficiencyParameter2 as text, and its upper label is 700 minus
        /// VentilationEfficiencyParameter1, so a parameter of 200 shows "500".
        /// </summary>
        private void Initialize()
        {
            Cashe = new SnapshotCashe(100);
            Cashe.OnChartDraw += CasheOnOnChartDraw;
            Cashe.OnMarkView += CasheOnOnMarkView;
            Cashe.OnRealTimeDataView += CasheOnOnRealTimeDataView;
            PaceGaugeFrom = CoreConfiguration.Default.CprConfiguration.CompressionRateEfficiencyParameter1;
            PaceGaugeTo = CoreConfiguration.Default.CprConfiguration.CompressionRateEfficiencyParameter2;
            VolumeSliderFrom = CoreConfiguration.Default.CprConfiguration.VentilationEfficiencyParameter2.ToString();
            VolumeSliderTo = (700-CoreConfiguration.Default.CprConfiguration.VentilationEfficiencyParameter1).ToString();
        }

        private void CasheOnOnRealTimeDataView(CprSessionSnapshot cprSessionSnapshot)
        {
            // CheckBeginInvokeOnUI runs the block at once when already on the UI thread and
            // otherwise queues it to the dispatcher, so bound properties are only changed on the
            // UI thread.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                CurrentVolume = cprSessionSnapshot.VentilationCurrentValue;
                
                    // With a CompressionSliderRange of 100 and a current compression of 30, the
                    // slider gets 70.
                    SliderCurrentCompression = uiConfig.CompressionSliderRange - cprSessionSnapshot.CompressionCurrentValue;
                
                SessionTime = (cprSessionSnapshot.Time).ToDateTime().ToString("mm:ss");
            });
        }

        /// <summary>
        /// Copies a mark snapshot into the summary properties on the UI thread. Efficiency and
        /// quality values are cast to int, which drops any fraction, so 87.9 becomes 87.
        /// </summary>
        private void CasheOnOnMarkView(CprSessionSnapshot cprSessionSnapshot)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                LastVolume = cprSessionSnapshot.VentilationSnapshot.LastVentilationVolume;
                CompressionEfficiency = (int) cprSessionSnapshot.CompressionSnapshot.CompressionEfficiency;
                VolumeEfficiency = (int) cprSessionSnapshot.VentilationSnapshot.Efficiency;
                FractionEfficiency = (int) cprSessionSnapshot.Fraction;
                TotalEfficiency = (int) cprSessionSnapshot.ReanimationEfficiency;
                HandPositionQuality = (int) cprSessionSnapshot.CompressionSnapshot.RightHandPositionPercent;
                ReleaseQuality = (int) cprSessionSnapshot.CompressionSnapshot.RealeaseEfficiency;
                DepthQuality = (int) cprSessionSnapshot.CompressionSnapshot.DepthEfficiency;
                AvgVolume = cprSessionSnapshot.VentilationSnapshot.AverageVolume;
                // The field is written directly, so nothing is announced here. The VentilationRate
                // assignment at the end of this block announces VentilationRateString, which then
                // picks up this average.
                avgVentilationRate = cprSessionSnapshot.VentilationSnapshot.AverageRate;

                if (cprSessionSnapshot.CompressionSnapshot.CurrentRate > 70)
                {
                    defaultPace = (cprSessionSnapshot.CompressionSnapshot.CurrentRate - 70) * 5;
                }
                AvgDepth = (int) cprSessionSnapshot.CompressionSnapshot.AverageDepth;
                // Must run before the gauge line below, which reads CompressionPace back. The
                // setter also rebuilds Min.
                CompressionPace = Convert.ToInt32(cprSessionSnapshot.CompressionSnapshot.CurrentRate);
                // The gauge receives the pace passed through Clamp with 80 and 140, instead of the
                // raw rate.
                CompressionPaceGuage = CompressionPace.Clamp(80, 140);
                CyclesNumber = cprSessionSnapshot.CyclesCount;
                // The cast keeps whole seconds only, and the FractionTime setter then rebuilds its
                // message.
                FractionTime = (int) cprSessionSnapshot.UnCompressionTime.TotalSeconds;
                CurrentCompression = cprSessionSnapshot.CompressionCurrentValue;
                CompressionRate = cprSessionSnapshot.CompressionRate;
                VentilationRate = cprSessionSnapshot.VentilationRate;
            });
        }

        /// <summary>
        /// Rescales a batch of chart points in place and appends it to DataValues. Unlike the other
        /// handlers it uses a blocking Dispatcher.Invoke. When there is no Application or
        /// dispatcher, the null checks skip the block and the batch is not drawn.
        /// </summary>
        private void CasheOnOnChartDraw(ChartsData chartsData)
        {
            Application.Current?.Dispatcher?.Invoke(() =>
            {
                
                chartsData.ChratsData.ForEach((dataChart) =>
                {
                    if (IsMultiDummy)
                    {
                        dataChart.Compression = uiConfig.CompressionChartHeight -
                                                dataChart.Compression * uiConfig.CompressionChartCoef +
                                                uiConfig.VentilationChartHeight + uiConfig.MultiDummyChartEmptySpace;
                    }
                    else
                    {
                        dataChart.Compression = uiConfig.CompressionChartHeight -
                                                dataChart.Compression * uiConfig.CompressionChartCoef +
                                                uiConfig.VentilationChartHeight + uiConfig.SingleDummyChartEmptySpace;
                    }

                    // Volume is scaled by VentilationChartCoef, the same factor SetFullSession
                    // uses.
                    dataChart.Volume = dataChart.Volume * uiConfig.VentilationChartCoef;
                    // Pace is placed on the chart from a baseline of 1200. A pace of 100 becomes
                    // (100 - 70) * 4.28 + 1200 = 1328.4, and any pace of 70 or less sits at 1200.
                    if (dataChart.Pace > 70)
                    {
                        dataChart.Pace = (dataChart.Pace-70) * 4.28 + 1200;
                    }
                    else
                    {
                        dataChart.Pace=1200;
                    }
                });
                // The points are appended after being changed, so the objects in chartsData now
                // hold chart coordinates rather than raw readings.
                DataValues.AddRange(chartsData.ChratsData);

                // Keeps only the newest points by removing from the front: 1000 in demo mode and
                // 60000 otherwise. With 1005 points in demo mode, 5 are removed. A count under the
                // limit gives a negative excess, so the loop does nothing.
                if (CoreConfiguration.Default.IsDemoMode)
                {
                    int excess = DataValues.Count - 1000;
                    for (int i = 0; i < excess; i++)
                    {
                        DataValues.RemoveAt(0);
                    }
                }
                else
                {
                    int excess = DataValues.Count - 60000;
                    for (int i = 0; i < excess; i++)
                    {
                        DataValues.RemoveAt(0);
                    }
                }
                OnPropertyChanged(nameof(DataValues));
            });
        }

       

        /// <summary>
        /// CallerMemberName supplies the calling member's name when no name is passed, which is
        /// what the Localisation setter relies on.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
