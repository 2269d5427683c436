/*
 * Production statistics tab: initialization loads the die and equipment choices plus the chart
 * series for the default filter, and later filter changes reload only the series. The four
 * selections (die, equipment, shift, date range) are packed into a StatisticsFilterModel, and
 * LastFilterModel remembers the one last sent so an unchanged filter triggers no request. After
 * each load OnCalcTotalValue turns the first series into three formatted figures whose titles
 * follow the date range. IsBusy is raised for the duration of each load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;
using CastNet2App.WebApi;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace CastNet2App.ViewModels.Manufacturer
{
    public class RootProduceViewModel : TabScreen
    {
        INavigationService NS;
        SimpleContainer CN;

        private string _selectedDieName;
        public string SelectedDieName
        {
            get { return _selectedDieName; }
            set { _selectedDieName = value; this.NotifyOfPropertyChange("SelectedDieName"); }
        }

        private string _selectedEquipmentName;
        public string SelectedEquipmentName
        {
            get { return _selectedEquipmentName; }
            set { _selectedEquipmentName = value; this.NotifyOfPropertyChange("SelectedEquipmentName"); }
        }

        private ShiftsNoEnum _selectedShiftNo;
        public ShiftsNoEnum SelectedShiftNo
        {
            get { return _selectedShiftNo; }
            set { _selectedShiftNo = value; this.NotifyOfPropertyChange("SelectedShiftNo"); }
        }

        private List<KeyValuePair<ShiftsNoEnum, string>> _dictShifts;
        public List<KeyValuePair<ShiftsNoEnum, string>> DictShifts
        {
            get { return _dictShifts; }
            set
            {
                _dictShifts = value;
                this.NotifyOfPropertyChange("DictShifts");
            }
        }

        private List<KeyValuePair<string, string>> _dictDies;
        public List<KeyValuePair<string, string>> DictDies
        {
            get { return _dictDies; }
            set
            {
                _dictDies = value;
                this.NotifyOfPropertyChange("DictDies");
            }
        }

        private List<KeyValuePair<string, string>> _dictEquipments;
        public List<KeyValuePair<string, string>> DictEquipments
        {
            get { return _dictEquipments; }
            set
            {
                _dictEquipments = value;
                this.NotifyOfPropertyChange("DictEquipments");
            }
        }


        /// <summary>
        /// Private and without change notification; views see it through the IsFilterBy flags,
        /// raised after a refresh, and through the title properties, raised by the value setters.
        /// </summary>
        DateFilterType DateFilterType { get; set; }
        public bool IsFilterByWeek
        {
            get
            {
                return this.DateFilterType == WebApi.DateFilterType.Week;
            }
        }
        public bool IsFilterByMonth
        {
            get
            {
                return this.DateFilterType == WebApi.DateFilterType.Month;
            }
        }
        public bool IsFilterByYear
        {
            get
            {
                return this.DateFilterType == WebApi.DateFilterType.Year;
            }
        }
        /// <summary>
        /// Per-period label for the week, month and year ranges, with a general label for any other
        /// range.
        /// </summary>
        public string TitleTotal
        {
            get
            {
                if (IsFilterByWeek) { return "周模次"; }
                if (IsFilterByMonth) { return "月模次"; }
                if (IsFilterByYear) { return "年模次"; }
                return "总模次";
            }
        }
        public string TitleTotalBar
        {
            // Bars are months under the year range and days otherwise.
            get { return this.IsFilterByYear ? "月模次" : "日模次"; }
        }
        public string TitleTotalAvg
        {
            get
            {
                if (IsFilterByWeek) { return "日均模次"; }
                if (IsFilterByMonth) { return "日均模次"; }
                if (IsFilterByYear) { return "月均模次"; }
                return "平均模次";
            }
        }

        private string _valueTotal;
        public string ValueTotal
        {
            get { return _valueTotal; }
            // TitleTotal is re-raised here because its source, DateFilterType, raises nothing
            // itself; the same holds for the other two value setters.
            set { _valueTotal = value; NotifyOfPropertyChange(() => ValueTotal); NotifyOfPropertyChange(() => TitleTotal); }
        }
        private string _valueTotalBar;
        public string ValueTotalBar
        {
            get { return _valueTotalBar; }
            set { _valueTotalBar = value; NotifyOfPropertyChange(() => ValueTotalBar); NotifyOfPropertyChange(() => TitleTotalBar); }
        }
        private string _valueTotalAvg;
        public string ValueTotalAvg
        {
            get { return _valueTotalAvg; }
            set { _valueTotalAvg = value; NotifyOfPropertyChange(() => ValueTotalAvg); NotifyOfPropertyChange(() => TitleTotalAvg); }
        }



        /// <summary>
        /// Index into ListSeries[0].Points for the highlighted bar; the click handlers reset it to
        /// 0 and a successful refresh moves it to the last point.
        /// </summary>
        public int SelectedBarIndex { get; set; }
        public ObservableCollection<StatisticsDataViewModel> ListSeries { get; set; }

        /// <summary>
        /// Filter that produced the current ListSeries; OnRefreshSeries compares against it with
        /// Equals.
        /// </summary>
        StatisticsFilterModel LastFilterModel { get; set; }

        public RootProduceViewModel(INavigationService ns, SimpleContainer continer)
        {
            this.SelectedBarIndex = 0;
            // Defaults: the week range and the shift entry covering all shifts.
            this.DateFilterType = WebApi.DateFilterType.Week;
            DictShifts = new List<KeyValuePair<ShiftsNoEnum, string>>()
            {
                new KeyValuePair<ShiftsNoEnum, string>(ShiftsNoEnum.NullShift, "全部"),
                new KeyValuePair<ShiftsNoEnum, string>(ShiftsNoEnum.MorningShift, "早班"),
                new KeyValuePair<ShiftsNoEnum, string>(ShiftsNoEnum.MiddleShift, "中班"),
                new KeyValuePair<ShiftsNoEnum, string>(ShiftsNoEnum.NightShift, "晚班")
            };
            SelectedShiftNo = ShiftsNoEnum.NullShift;

            NS = ns;
            CN = continer;
        }
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            try
            {
                IsBusy = true;
                // Empty selections match the leading "all" entries below, whose keys are empty
                // strings.
                this.SelectedDieName = string.Empty;
                this.SelectedEquipmentName = string.Empty;
                // Recorded before the request, so a later refresh with the same selections is
                // skipped.
                this.LastFilterModel = this.GetCurFilterModel();

                // Each list starts with the "all" entry keyed by an empty string, followed by the
                // server's names used as both key and label.
                List<KeyValuePair<string, string>> dies = new List<KeyValuePair<string, string>>()
                {
                    new KeyValuePair<string, string>(string.Empty, "全部")
                };
                List<KeyValuePair<string, string>> equipments = new List<KeyValuePair<string, string>>()
                {
                    new KeyValuePair<string, string>(string.Empty, "全部")
                };

                var viewModel = await ApiClient.Default.Statistics_Post_GetStatisticsViewModelAsync(LastFilterModel);
                foreach (var die in viewModel.ListDieName)
                {
                    dies.Add(new KeyValuePair<string, string>(die, die));
                }
                foreach (var equipment in viewModel.ListEquipmentName)
                {
                    equipments.Add(new KeyValuePair<string, string>(equipment, equipment));
                }
                this.DictDies = dies;
                this.DictEquipments = equipments;

                // The initial series replaces the collection, and an explicit notification is
                // needed because ListSeries is a plain auto-property.
                this.ListSeries = viewModel.ListSeries;
                this.NotifyOfPropertyChange(() => ListSeries);

                this.OnCalcTotalValue();
            }
            catch (Exception ex)
            {
                ExceptionHandler.DoWithException(ex);
            }
            finally
            {
                IsBusy = false;
            }
            // The base initialization runs after loading finishes, even if the load failed.
            await base.OnInitializeAsync(cancellationToken);
        }
        /// <summary>
        /// Callers don't await it; errors are reported through ExceptionHandler and IsBusy is
        /// cleared in every case.
        /// </summary>
        public async void OnRefreshSeries()
        {
            try
            {
                this.IsBusy = true;
                var curFilterModel = GetCurFilterModel();
                // Unchanged selections leave the series and totals as they are, so repeated taps
                // cost no request.
                if (!curFilterModel.Equals(this.LastFilterModel))
                {
                    this.LastFilterModel = curFilterModel;
                    this.ListSeries = await ApiClient.Default.Statistics_Post_GetStatisticsDataViewModelAsync(LastFilterModel);
                    this.NotifyOfPropertyChange(() => this.ListSeries);
                    this.NotifyOfPropertyChange(() => this.IsFilterByWeek);
                    this.NotifyOfPropertyChange(() => this.IsFilterByMonth);
                    this.NotifyOfPropertyChange(() => this.IsFilterByYear);
                    if (ListSeries.Count > 0)
                    {
                        // Selects the newest bar: with 7 points the index becomes 6. With no
                        // series, the index set by the caller stays.
                        this.SelectedBarIndex = ListSeries[0].Points.Count - 1;
                        this.NotifyOfPropertyChange(() => SelectedBarIndex);
                    }
                    this.OnCalcTotalValue();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.DoWithException(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
        public void OnClickMonth()
        {
            // The range is set before the refresh so GetCurFilterModel includes it; the index is
            // reset first in case the new series is empty.
            this.DateFilterType = WebApi.DateFilterType.Month;
            this.SelectedBarIndex = 0;
            OnRefreshSeries();
        }
        public void OnClickWeek()
        {
            this.DateFilterType = WebApi.DateFilterType.Week;
            this.SelectedBarIndex = 0;
            OnRefreshSeries();
        }
        public void OnClickYear()
        {
            this.DateFilterType = WebApi.DateFilterType.Year;
            this.SelectedBarIndex = 0;
            OnRefreshSeries();
        }
        public void OnCalcTotalValue()
        {
            double valueTotal = 0;
            double valueTotalBar = 0;
            double valueTotalAvg = 0;
            // Totals come only from the first series, and only when SelectedBarIndex points at one
            // of its points; otherwise all three stay 0. Example: points 3, 5 and 10 with index 2
            // give total 18, bar 10 and average 6, shown as "18", "10" and "6.00".
            if (ListSeries.Count > 0 && this.SelectedBarIndex >= 0 && ListSeries[0].Points.Count > this.SelectedBarIndex)
            {
                foreach (var item in ListSeries[0].Points)
                    valueTotal += item.Value;
                valueTotalBar = this.ListSeries[0].Points[this.SelectedBarIndex].Value;
                valueTotalAvg = valueTotal / this.ListSeries[0].Points.Count;
            }
            ValueTotal = this.FormatNumber("{0:f2} 万", "{0:f0}", valueTotal);
            ValueTotalBar = this.FormatNumber("{0:f2} 万", "{0:f0}", valueTotalBar);
            ValueTotalAvg = this.FormatNumber("{0:f2} 万", "{0:f2}", valueTotalAvg);
        }

        /// <summary>
        /// Values strictly above 10000 are shown in units of ten thousand with f1, so 25000 gives
        /// "2.50 万"; 10000 itself uses f2, and with the integer format it prints "10000".
        /// </summary>
        string FormatNumber(string f1, string f2, double val)
        {
            if (val > 10000)
            {
                return string.Format(f1, val / 10000);
            }
            else
            {
                return string.Format(f2, val);
            }
        }
        /// <summary>
        /// Snapshot of the four current selections, used both as the request body and for the
        /// unchanged-filter check.
        /// </summary>
        private StatisticsFilterModel GetCurFilterModel()
        {
            return new StatisticsFilterModel()
            {
                DieName = this.SelectedDieName,
                EquipmentName = this.SelectedEquipmentName,
                FilterType = this.DateFilterType,
                ShiftsNo = this.SelectedShiftNo,
            };
        }
    }
}
