/*
 * Caches incoming session snapshots and turns them into UI events. Every snapshot goes out for
 * live values, a mark goes out every markDrawStep snapshots, and chart points every chartDrawStep
 * snapshots. Put drives all of it. The list is emptied once it holds cacheCapacity entries, so the
 * step counts restart after each refill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bravora.Domain.Snapshot;
using Bravora.UI.ViewModels;

namespace Bravora.UI.Common
{
    /// <summary>
    /// Класс для кэширования данных в формате снэпшотов реал-тайм данных
    /// </summary>
    public class SnapshotCashe
    {
        public event Action<ChartsData> OnChartDraw;
        public event Action<CprSessionSnapshot> OnMarkView;
        public event Action<CprSessionSnapshot> OnRealTimeDataView;

        /// <summary>
        /// Both steps come from application settings and must be positive, since they are used as
        /// divisors.
        /// </summary>
        private readonly int chartDrawStep = Properties.Settings.Default.ChartDrawStep;
        private readonly int markDrawStep = Properties.Settings.Default.MarkDrawStep;

        private readonly List<CprSessionSnapshot> sessionsSnapshots;
        private readonly int cacheCapacity;

        /// <summary>
        /// Инициализация
        /// </summary>
        public SnapshotCashe(int cacheCapacity)
        {
            this.cacheCapacity = cacheCapacity;
            sessionsSnapshots = new List<CprSessionSnapshot>(this.cacheCapacity+1);
        }

        /// <summary>
        /// Очистить кэш снэпшотов реал-тайм данных
        /// </summary>
        public void Clear()
        {
            sessionsSnapshots.Clear();
        }

        /// <summary>
        /// Добавить данные в кэш
        /// </summary>
        public void Put(CprSessionSnapshot snapshot)
        {
            // All three updates run before the capacity check, so the snapshot that fills the
            // cache still produces marks and charts. Example with capacity 100 and chart step 10:
            // charts fire at counts 10, 20 … 100, and then the count restarts from zero.
            sessionsSnapshots.Add(snapshot);
            UpdateRealTime();
            UpdateMark();
            UpdateCharts();
            
            if (sessionsSnapshots.Count == cacheCapacity)
            {
                // Кэш заполнен, очищаем его
                sessionsSnapshots.Clear();
            }
        }

        private void UpdateRealTime()
        {
            if (sessionsSnapshots.Count == 0)
            {
                return;
            }
            OnRealTimeDataView?.Invoke(sessionsSnapshots.Last());
        }

        private void UpdateMark()
        {
            if (sessionsSnapshots.Count % markDrawStep == 0)
            {
                OnMarkView?.Invoke(sessionsSnapshots.Last());
            }
        }

        /// <summary>
        /// OnChartDraw fires on every Put; between step boundaries it carries an empty ChartsData.
        /// </summary>
        private void UpdateCharts()
        {
            ChartsData chartsData = new ChartsData();
            if (sessionsSnapshots.Count % chartDrawStep == 0)
            {
                // Skip leaves the newest chartDrawStep snapshots.
                foreach (var item in sessionsSnapshots.Skip(sessionsSnapshots.Count - chartDrawStep))
                {
                    chartsData.ChratsData.Add(new ChartDataModel
                    {
                        Time = item.Time.ToDateTime(),
                        Compression = item.CompressionCurrentValue,
                        Volume = item.VentilationCurrentValue,
                        Pace = item.CompressionSnapshot.CurrentRate
                    });
                }

                // Sharp drops between these points are filled in before listeners receive the
                // data.
                var result = Interpolator.Interpolate(chartsData.ChratsData);

                chartsData.ChratsData = result;
            }

            OnChartDraw?.Invoke(chartsData);
        }
    }

    /// <summary>
    /// The list starts empty, so a new ChartsData never holds a null list.
    /// </summary>
    public class ChartsData
    {
        public List<ChartDataModel> ChratsData { get; set; }

        public ChartsData()
        {
            ChratsData = new List<ChartDataModel>();
        }
    }
}
