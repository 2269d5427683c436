/*
 * Manufacturer root conductor holding four tab screens for production, device, task and me. The
 * constructor builds them with the shared navigation service and container and activates the
 * first. Its own DisplayName follows whichever tab becomes active.
 */
using System;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using Xamarin.Forms;
using Caliburn.Micro.Xamarin.Forms;
using CastNet2App.WebApi;

namespace CastNet2App.ViewModels.Manufacturer
{
    public class RootViewModel : Caliburn.Micro.Conductor<TabScreen>.Collection.OneActive
    {
        INavigationService NS;
        SimpleContainer CN;

        public bool ShowNavigationBar { get; set; }

        public RootViewModel(INavigationService ns, SimpleContainer continer)
        {
            NS = ns;
            CN = continer;
            ShowNavigationBar = true;

            this.Items.Add(new RootProduceViewModel(this.NS,this.CN) { DisplayName = "生产", DisplayIcon = (FileImageSource)ImageSource.FromFile("tabicon_production.png") });
            this.Items.Add(new RootDeviceViewModel(this.NS, this.CN) { DisplayName = "设备", DisplayIcon = (FileImageSource)ImageSource.FromFile("tabicon_device.png") });
            this.Items.Add(new RootTaskViewModel(this.NS,this.CN) { DisplayName = "任务", DisplayIcon = (FileImageSource)ImageSource.FromFile("tabicon_task.png") });
            this.Items.Add(new RootMeViewModel(this.NS,this.CN) { DisplayName = "我的", DisplayIcon = (FileImageSource)ImageSource.FromFile("tabicon_me.png") });
            // Activation of the production tab is started without awaiting it.
            this.ActivateItemAsync(Items[0]);
        }
        /// <summary>
        /// Runs after each tab switch: the production tab gets a fixed app title, the me tab an
        /// empty one, and any other tab shows its own DisplayName.
        /// </summary>
        protected override void OnActivationProcessed(TabScreen item, bool success)
        {
            if (item is RootProduceViewModel)
            {
                this.DisplayName = "云压铸";
            }
            else if (item is RootMeViewModel)
            {
                this.DisplayName = String.Empty;
            }
            else
            {
                this.DisplayName = item.DisplayName;
            }
            base.OnActivationProcessed(item, success);
        }
    }
}
