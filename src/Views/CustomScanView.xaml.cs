/*
 * Builds a barcode-scanning page in code by stacking a ZXing scanner view and its default overlay
 * in one grid cell. The first scan result turns analysis off and pops the page. The scan stays in
 * the scanner's Result, where GetDeviceScanInfo reads it and parses imei and code from the scanned
 * URL. Scanning runs only while the page is on screen: OnAppearing turns it on and OnDisappearing
 * turns it off.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace CastNet2App.Views
{
    public partial class CustomScanView : ContentPage
    {
        /// <summary>
        /// Its Result is null until a barcode has been read, and GetDeviceScanInfo checks for that.
        /// </summary>
        public ZXingScannerView zxing;
        private ZXingDefaultOverlay overlay;
        public CustomScanView()
        {

            InitializeComponent();
            zxing = new ZXingScannerView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                AutomationId = "zxingScannerView",
            };
            zxing.OnScanResult += (result) =>
            {
                // Navigation has to run on the UI thread, so the handler posts its work there
                // instead of popping the page directly.
                Device.BeginInvokeOnMainThread(async () => {
                    // Analysis is switched off first; a second scan queued before that finds it off
                    // and does not pop the page twice.
                    if (!zxing.IsAnalyzing)
                        return;
                    zxing.IsAnalyzing = false;
                    await Navigation.PopAsync();
                });

            };
            overlay = new ZXingDefaultOverlay
            {
                TopText = "Hold your phone up to the barcode",
                BottomText = "Scanning will happen automatically",
                ShowFlashButton = zxing.HasTorch,
                AutomationId = "zxingDefaultOverlay",
            };

            // The overlay shows this button only when the device reports a torch, so the toggle
            // never runs on hardware without one.
            overlay.FlashButtonClicked += (sender, e) =>
            {
                zxing.IsTorchOn = !zxing.IsTorchOn;
            };

            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            grid.Children.Add(zxing);
            // The overlay is added second, so it is drawn above the camera view in the same cell.
            grid.Children.Add(overlay);

            Content = grid;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            zxing.IsScanning = true;
        }

        protected override void OnDisappearing()
        {
            // Scanning is stopped before the base handler runs, so the camera is released as the
            // page leaves.
            zxing.IsScanning = false;
            base.OnDisappearing();
        }


        public static void PaseDeviceInfoUrl(string url, out string imei, out string code)
        {
            imei = string.Empty;
            code = string.Empty;
            Match match = Regex.Match(url, @"http://[^\?]*\?imei=(.+)&code=(.+)&");
            if (match.Success)
            {
                imei = match.Groups[1].Value;
                code = match.Groups[2].Value;
            }
        }

        /// <summary>
        /// Returns true only when both parts parse to non-empty strings. If a scan exists but does
        /// not parse, it also shows an alert. If nothing was scanned, it returns false without an
        /// alert.
        /// </summary>
        public bool GetDeviceScanInfo(out string imei, out string code)
        {
            imei = string.Empty;
            code = string.Empty;
            if (null != this.zxing.Result)
            {
                PaseDeviceInfoUrl(this.zxing.Result.Text, out imei, out code);
                if (false == string.IsNullOrEmpty(imei) && false == string.IsNullOrEmpty(code))
                {
                    return true;
                }
                else
                {
                    Application.Current.MainPage.DisplayAlert("错误", "无法识别设备二维码", "确定");
                    return false;
                }
            }
            return false;
        }
    }
}
