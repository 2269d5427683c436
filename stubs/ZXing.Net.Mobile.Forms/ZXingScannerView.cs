// Stand-in for ZXing.Net.Mobile.Forms, the camera scanner view and its overlay. No camera here: a
// reading arrives through RaiseScanResult, as a platform's camera delivers it.
using System;
using Xamarin.Forms;
using ZXing;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public event Action<Result> OnScanResult;
        public bool IsScanning { get; set; }
        public bool IsAnalyzing { get; set; } = true;
        public bool HasTorch => false;
        public bool IsTorchOn { get; set; }
        public Result Result { get; private set; }

        public void RaiseScanResult(Result result)
        {
            if (!IsScanning || !IsAnalyzing)
                return;
            Result = result;
            OnScanResult?.Invoke(result);
        }
    }

    public class ZXingDefaultOverlay : Grid
    {
        public event EventHandler FlashButtonClicked;
        public string TopText { get; set; }
        public string BottomText { get; set; }
        public bool ShowFlashButton { get; set; }
    }
}
