/*
 * Sets up the Caliburn.Micro container with the dialog service and the view models, points the
 * shared API client at the server, and shows the login view as the root. Static helpers give other
 * code typed access to stored application properties, a loading overlay, and navigation that
 * replaces the root page. Adapter depends on the navigation service that PrepareViewFirst
 * registers when the root view is displayed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using CastNet2App.OS;
using CastNet2App.ViewModels;
using CastNet2App.Views;
using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;
using Xamarin.Forms;
using CastNet2App.ViewModels.Admin;
using CastNet2App.ViewModels.Manufacturer;
using CastNet2App.WebApi;
using CastNet2App.WebServer;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using CastNet2App.ViewModels.Manufacturer.Device;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace CastNet2App
{
    public partial class App : FormsApplication
    {
        /// <summary>
        /// Holds the view models and services. It is assigned in the constructor before any
        /// registration uses it.
        /// </summary>
        internal SimpleContainer Container;
        /// <summary>
        /// Platform API from the two-argument constructor. It stays null when only the one-argument
        /// constructor is used.
        /// </summary>
        internal IOSApi g_OsApi;

        internal NavigationPageAdapter Adapter
        {
            // The as-cast yields null if the registered INavigationService is some other
            // implementation.
            get { return Container.GetInstance<INavigationService>() as NavigationPageAdapter; }
        }
        internal UserLoginInfoViewModel UserInfo;

        /// <summary>
        /// Chains to the one-argument constructor, so all setup and the root view display run
        /// before g_OsApi is set.
        /// </summary>
        public App(SimpleContainer container, IOSApi osApi)
            : this(container)
        {
            g_OsApi = osApi;
        }

        public App(SimpleContainer container)
        {
            InitializeComponent();

            // 连接到的服务器地址
            ApiClient.Default = new ApiClient("api.service.example", 81, ServiceVer.TagName);

            Container = container;

            // 注意设置该状态，该状态设置严重影响到UI的工作
            Container.RegisterInstance(typeof(IUserDialogs), null, UserDialogs.Instance);

            // Singletons keep one instance and its state for the app lifetime. The PerRequest
            // types below get a fresh instance on each resolution, so each navigation to
            // DeviceAddNewViewModel starts clean.
            Container.Singleton<LoginViewModel>();
            Container.Singleton<ChangePasswordViewModel>();
            ///管理
            Container.Singleton<MainPageViewModel>();
            Container.Singleton<ViewModels.Admin.ShippedViewModel>();
            Container.PerRequest<ViewModels.Admin.CreateNewCompanyViewModel>();
            Container.PerRequest<RebootViewModel>();
            Container.PerRequest<ViewModels.Admin.ActiveViewModel>();

            ///生产商
            Container.Singleton<RootViewModel>();
            Container.Singleton<RootProduceViewModel>();
            Container.Singleton<RootDeviceViewModel>();
            Container.Singleton<RootTaskViewModel>();
            Container.PerRequest<DeviceAddNewViewModel>();
            // This must come after all registrations, since showing the root view resolves its
            // view model from the container.
            DisplayRootView<LoginView>();
        }

        public static T GetProperty<T>(string name)
        {
            // An absent key returns default(T), which is null or zero. A stored value of another
            // type throws on the cast.
            if (Current.Properties.ContainsKey(name))
            {
                return (T)Current.Properties[name];
            }
            return default(T);
        }

        internal static void ShowLoading(bool isRunning, bool isCancel = false)
        {
            // isCancel matters only when isRunning is true; false just hides any overlay.
            if (isRunning)
            {
                if (isCancel)
                {
                    UserDialogs.Instance.Loading("加载中...", async () =>
                    {
                        // Cancelling pops the top modal page only when more than one modal page is
                        // open.
                        if (Application.Current.MainPage.Navigation.ModalStack.Count > 1)
                        {
                            await Application.Current.MainPage.Navigation.PopModalAsync();
                        }
                    });
                }
                else
                {
                    UserDialogs.Instance.ShowLoading("加载中...");
                }
            }
            else
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        internal static async Task NavigateToRootViewAsync<T>()
        {
            // Trace: the stack [Login, A, B] becomes [Login], then [Login, T]. Removing the first
            // page then leaves T's view as the only page.
            await (Current as App).Adapter.GoBackToRootAsync();
            await (Current as App).Adapter.NavigateToViewAsync<T>();
            Current.MainPage.Navigation.RemovePage(Current.MainPage.Navigation.NavigationStack.First());
        }

        protected override void PrepareViewFirst(NavigationPage navigationPage)
        {
            // Stores an adapter for the page the framework creates, which Adapter later reads
            // back.
            Container.Instance<INavigationService>(new NavigationPageAdapter(navigationPage));
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
