/*
 * Turns an exception into a user alert. It unwraps to the innermost exception and lets Swagger API
 * errors show their own message. Connection and name-resolution failures map to fixed alerts.
 * Anything else is reported to the server before a generic alert is shown.
 */
using System;
using System.Linq;
using CastNet2App.WebApi;
using Xamarin.Forms;

namespace CastNet2App
{
    public static class ExceptionHandler
    {
        /// <summary>
        /// The checks run in order and the first match returns, so a WebException never reaches the
        /// message tests.
        /// </summary>
        public static void DoWithException(this Exception ex)
        {
            while (ex.InnerException != null)
            {
                ex = ex.InnerException;
            }

            var swEx = ex as SwaggerException;
            if (swEx != null)
            {
                swEx.ShowErrMsg();
                return;
            }

            if (ex is System.Net.WebException)
            {
                Application.Current.MainPage.DisplayAlert("错误", "无法连接服务器...", "确定");
                return;
            }

            // Catches connection failures that arrive as other exception types, matched only on
            // message text.
            if (ex.Message.Contains("A connection with the server could not be established"))
            {
                Application.Current.MainPage.DisplayAlert("错误", "无法连接服务器...", "确定");
                return;
            }

            if (ex.Message.Contains("The server name or address could not be resolved"))
            {
                Application.Current.MainPage.DisplayAlert("错误", "无法解析服务器地址...", "确定");
                return;
            }

            // The report is sent synchronously, so the alert appears only after the upload
            // finishes or fails.
            DoWithUnHandleException(ex);
            Application.Current.MainPage.DisplayAlert("错误", "发生未知错误", "OK");
        }

        public static void DoWithUnHandleException(Exception ex)
        {
            // Unwraps again so direct callers may pass a wrapped exception.
            while (ex.InnerException != null)
            {
                ex = ex.InnerException;
            }

            var msg = new UnHandelExcptionModel
            {
                Device = Device.Idiom.ToString(),
                OS = Device.OS.ToString(),
                Msg = string.Format("{0}\n{1}",
                    ex.Message, ex.StackTrace)
            };

            var task = ApiClient.Default.Debug_PutUnHandleExceptionAsync(msg);

            // Blocks the caller until the report finishes; a report that cannot be sent is dropped,
            // so the caller still shows its message.
            try
            {
                task.Wait();
            }
            catch (AggregateException)
            {
            }
        }
    }
}
