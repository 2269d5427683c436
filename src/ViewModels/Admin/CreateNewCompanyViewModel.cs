/*
 * Submits a new company: the view model itself is the request body, and the page closes after the
 * server accepts it.
 */
using Xamarin.Forms;
using CastNet2App.WebApi;
using System;

namespace CastNet2App.ViewModels.Admin
{
    public class CreateNewCompanyViewModel : WebApi.CreateNewCompanyViewModel
    {
        /// <summary>
        /// Maps a zero-based picker position to the enum, whose values start one higher: index 0
        /// sets CompanyType value 1, and value 3 reads back as index 2.
        /// </summary>
        public int CompanyTypeIndex
        {
            get { return (int)CompanyType - 1; }
            set { CompanyType = (CompanyType)(value + 1); }
        }

        public void OnCreateNewCompany()
        {
            try
            {
                ApiClient.Default.SuperAdministrators_CreateNewCompanyAsync(this).Wait();
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(null, "添加成功", "OK");
                Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
            }
            catch (AggregateException e)
            {
                SwaggerException.HandleTaskException(e);
            }
            catch (SwaggerException s)
            {
                s.ShowErrMsg();
            }
        }
    }
}
