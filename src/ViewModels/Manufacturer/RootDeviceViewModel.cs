/*
 * Shows the devices of one workshop, or of all, with a picker built from the workshop names the
 * server returns. InitDevices loads both the picker and the list; OnRefreshDevices reloads only
 * the list when the picked workshop differs from the last one loaded, and the pull-to-refresh
 * command clears that memory to force a reload.
 */
using Caliburn.Micro;
using CastNet2App.MVVM;
using CastNet2App.WebApi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CastNet2App.Views.Manufacturer;
using CastNet2App.Views;
using Caliburn.Micro.Xamarin.Forms;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using Acr.UserDialogs;
using System.Threading;
using System.Threading.Tasks;

namespace CastNet2App.ViewModels.Manufacturer
{
    public class RootDeviceViewModel : TabScreen
    {
        INavigationService NS;
        SimpleContainer CN;

        /// <summary>
        /// Workshop whose devices are currently shown; compared with SelectedWorkShop to skip
        /// needless reloads.
        /// </summary>
        public string LastSelectedWorkShop { get; set; }
        public string SelectedWorkShop { get; set; }
        public List<KeyValuePair<string, string>> DictWorkShop { get; set; }
        public ObservableCollection<RootDeviceViewItemModel> ListDevices { get; set; }
        public ICommand RefreshScrollViewCommand { get; private set; }

        public RootDeviceViewModel(INavigationService ns, SimpleContainer continer)
        {
            NS = ns;
            CN = continer;
            RefreshScrollViewCommand = new Command((o) => OnRefreshScrollView());
        }

        void OnRefreshScrollView()
        {
            // Forgetting the last workshop makes the comparison in OnRefreshDevices succeed, so
            // the same selection is fetched again.
            LastSelectedWorkShop = null;
            OnRefreshDevices();
        }

        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Starts with the empty key, the same key as the first picker entry.
            InitDevices(string.Empty);
            return base.OnInitializeAsync(cancellationToken);
        }
        
        public async void InitDevices(string workshop)
        {
            try
            {
                IsBusy = true;
                LastSelectedWorkShop = workshop;
                SelectedWorkShop = workshop;
                NotifyOfPropertyChange(() => SelectedWorkShop);
                var data = await ApiClient.Default.Device_GetDevicesViewModelAsync(SelectedWorkShop);


                // Each workshop name serves as both key and label; the entry with an empty key
                // placed first matches the key InitDevices starts with.
                DictWorkShop = data.ListWorkShop.Select((o) => new KeyValuePair<string, string>(o, o)).ToList();
                DictWorkShop.Insert(0, new KeyValuePair<string, string>(string.Empty, "全部"));
                ListDevices = data.ListDevices;
                NotifyOfPropertyChange(() => DictWorkShop);
                NotifyOfPropertyChange(() => ListDevices);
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

        public async void OnRefreshDevices()
        {
            // Example: last "A" and selected "A" skip the call; after pull-to-refresh last is
            // null, so "A" reloads. A null selection never loads.
            if (LastSelectedWorkShop != SelectedWorkShop && SelectedWorkShop != null)
            {
                try
                {
                    IsBusy = true;
                    LastSelectedWorkShop = SelectedWorkShop;
                    var data = await ApiClient.Default.Device_GetDevicesViewModelAsync(SelectedWorkShop);
                    ListDevices = data.ListDevices;
                    NotifyOfPropertyChange(() => ListDevices);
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
        }

    }

}
