// Stand-in for Caliburn.Micro's Xamarin.Forms part (Caliburn.Micro.Platform.Xamarin.Forms), on the
// real Caliburn.Micro.Core: the application base, view-first navigation, view <-> view-model lookup
// by name, and the attached properties Bind.Model, Bind.ModelWithContext, View.Model and Message.Attach.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Caliburn.Micro.Xamarin.Forms
{
    public class FormsApplication : Application
    {
        protected void DisplayRootView<T>()
        {
            var page = (Page)Activator.CreateInstance(typeof(T));
            var navigationPage = new NavigationPage(page);
            PrepareViewFirst(navigationPage);
            ViewModelBinder.BindPage(page, ViewModelBinder.LocateViewModel(typeof(T)));
            MainPage = navigationPage;
        }

        protected virtual void PrepareViewFirst(NavigationPage navigationPage)
        {
        }
    }

    public interface INavigationService
    {
        Task NavigateToViewAsync<T>(object parameter = null, bool animated = true);
        Task NavigateToViewModelAsync(Type viewModelType, object parameter = null, bool animated = true);
        Task GoBackAsync(bool animated = true);
        Task GoBackToRootAsync(bool animated = true);
    }

    public class NavigationPageAdapter : INavigationService
    {
        readonly NavigationPage navigationPage;

        public NavigationPageAdapter(NavigationPage navigationPage)
        {
            this.navigationPage = navigationPage;
        }

        public Task NavigateToViewAsync<T>(object parameter = null, bool animated = true) => NavigateToViewAsync(typeof(T), parameter, animated);

        public Task NavigateToViewModelAsync(Type viewModelType, object parameter = null, bool animated = true) =>
            NavigateToViewAsync(ViewModelBinder.LocateViewType(viewModelType), parameter, animated);

        Task NavigateToViewAsync(Type viewType, object parameter, bool animated)
        {
            var page = (Page)Activator.CreateInstance(viewType);
            var viewModel = ViewModelBinder.LocateViewModel(viewType);
            if (viewModel != null && parameter is IDictionary<string, object> values)
                foreach (var pair in values)
                    viewModel.GetType().GetRuntimeProperty(pair.Key)?.SetValue(viewModel, pair.Value);
            ViewModelBinder.BindPage(page, viewModel);
            return navigationPage.PushAsync(page, animated);
        }

        public Task GoBackAsync(bool animated = true) => navigationPage.PopAsync(animated);

        public Task GoBackToRootAsync(bool animated = true) => navigationPage.PopToRootAsync(animated);
    }

    public static class NavigationExtensions
    {
        public static NavigateHelper<TViewModel> For<TViewModel>(this INavigationService navigationService) =>
            new NavigateHelper<TViewModel>(navigationService);
    }

    public class NavigateHelper<TViewModel>
    {
        readonly INavigationService navigationService;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public NavigateHelper(INavigationService navigationService)
        {
            this.navigationService = navigationService;
        }

        public NavigateHelper<TViewModel> WithParam<TValue>(Expression<Func<TViewModel, TValue>> property, TValue value)
        {
            parameters[((MemberExpression)property.Body).Member.Name] = value;
            return this;
        }

        public Task Navigate(bool animated = true) => navigationService.NavigateToViewModelAsync(typeof(TViewModel), parameters, animated);
    }

    /// <summary>Finds views and view models by name (ViewModels.X.YViewModel &lt;-&gt; Views.X.YView) and binds them.</summary>
    static class ViewModelBinder
    {
        /// <summary>
        /// Only this one rename is tried and a missing view type throws, whereas Caliburn.Micro's
        /// ViewLocator works through a configurable list of naming rules.
        /// </summary>
        public static Type LocateViewType(Type viewModelType)
        {
            var name = viewModelType.FullName.Replace(".ViewModels.", ".Views.");
            return viewModelType.GetTypeInfo().Assembly.GetType(name.Substring(0, name.Length - "Model".Length), true);
        }

        /// <summary>
        /// The view model is found by the same single rename in reverse. Where no type matches,
        /// null comes back and BindPage leaves the page unbound.
        /// </summary>
        public static object LocateViewModel(Type viewType)
        {
            var type = viewType.GetTypeInfo().Assembly.GetType(viewType.FullName.Replace(".Views.", ".ViewModels.") + "Model");
            return type == null ? null : IoC.GetInstance(type, null);
        }

        public static global::Xamarin.Forms.View CreateView(object model)
        {
            var view = (global::Xamarin.Forms.View)Activator.CreateInstance(LocateViewType(model.GetType()));
            view.BindingContext = model;
            return view;
        }

        /// <summary>The page's view model is activated while the page is shown, and closed once it leaves the stack.</summary>
        public static void BindPage(Page page, object viewModel)
        {
            if (viewModel == null)
                return;
            page.BindingContext = viewModel;
            page.Appearing += async (s, e) => await ScreenExtensions.TryActivateAsync(viewModel);
            page.Disappearing += async (s, e) =>
                await ScreenExtensions.TryDeactivateAsync(viewModel, page.Parent == null);
        }
    }

    public static class Bind
    {
        public static readonly BindableProperty ModelProperty =
            BindableProperty.CreateAttached("Model", typeof(object), typeof(Bind), null, propertyChanged: (b, o, n) => b.BindingContext = n);

        public static readonly BindableProperty ModelWithContextProperty =
            BindableProperty.CreateAttached("ModelWithContext", typeof(object), typeof(Bind), null, propertyChanged: (b, o, n) => b.BindingContext = n);

        public static object GetModel(BindableObject view) => view.GetValue(ModelProperty);
        public static void SetModel(BindableObject view, object model) => view.SetValue(ModelProperty, model);
        public static object GetModelWithContext(BindableObject view) => view.GetValue(ModelWithContextProperty);
        public static void SetModelWithContext(BindableObject view, object model) => view.SetValue(ModelWithContextProperty, model);
    }

    /// <summary>Shows the view of a model as the content of a ContentView or ContentPage.</summary>
    public static class View
    {
        public static readonly BindableProperty ModelProperty =
            BindableProperty.CreateAttached("Model", typeof(object), typeof(View), null, propertyChanged: OnModelChanged);

        public static object GetModel(BindableObject view) => view.GetValue(ModelProperty);
        public static void SetModel(BindableObject view, object model) => view.SetValue(ModelProperty, model);

        static void OnModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var content = newValue == null ? null : ViewModelBinder.CreateView(newValue);
            if (bindable is ContentPage page)
                page.Content = content;
            else
                ((ContentView)bindable).Content = content;
        }
    }

    /// <summary>
    /// Calls a view-model method on the control's usual event (Button.Clicked, Cell.Tapped,
    /// Picker.SelectedIndexChanged); a Can&lt;Method&gt; property, where the model has one, enables the control.
    /// </summary>
    public static class Message
    {
        public static readonly BindableProperty AttachProperty =
            BindableProperty.CreateAttached("Attach", typeof(string), typeof(Message), null, propertyChanged: OnAttach);

        public static string GetAttach(BindableObject element) => (string)element.GetValue(AttachProperty);
        public static void SetAttach(BindableObject element, string value) => element.SetValue(AttachProperty, value);

        /// <summary>
        /// Only a bare parameterless method name is understood here, whereas Caliburn.Micro's
        /// Message.Attach also parses the [Event ...] = [Action ...] syntax and method arguments.
        /// </summary>
        static void OnAttach(BindableObject element, object oldValue, object newValue)
        {
            var method = (string)newValue;
            // The call runs after the event, once two-way bindings have passed the control's value on.
            EventHandler invoke = (s, e) => Device.BeginInvokeOnMainThread(() =>
                element.BindingContext?.GetType().GetRuntimeMethod(method, new Type[0])?.Invoke(element.BindingContext, null));
            if (element is Button button)
                button.Clicked += invoke;
            else if (element is Cell cell)
                cell.Tapped += invoke;
            else if (element is Picker picker)
                picker.SelectedIndexChanged += invoke;

            INotifyPropertyChanged watched = null;
            void UpdateGuard()
            {
                var guard = element.BindingContext?.GetType().GetRuntimeProperty("Can" + method);
                if (guard == null)
                    return;
                var enabled = (bool)guard.GetValue(element.BindingContext);
                if (element is VisualElement visual)
                    visual.IsEnabled = enabled;
                else if (element is Cell guardedCell)
                    guardedCell.IsEnabled = enabled;
            }
            PropertyChangedEventHandler onChanged = (s, e) =>
            {
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == "Can" + method)
                    UpdateGuard();
            };
            void Watch()
            {
                if (watched != null)
                    watched.PropertyChanged -= onChanged;
                watched = element.BindingContext as INotifyPropertyChanged;
                if (watched != null)
                    watched.PropertyChanged += onChanged;
                UpdateGuard();
            }
            element.BindingContextChanged += (s, e) => Watch();
            Watch();
        }
    }
}
