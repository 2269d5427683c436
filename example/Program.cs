// The start: does the platform project's part and no more. Settings: CASTNET_DATA, the folder that
// keeps the app's properties (default phone-data); CASTNET_QR, the folder for QR images (default qr).
using System;
using System.IO;
using Caliburn.Micro;
using CastNet2App;
using CastNet2App.OS;
using Platform;
using Xamarin.Forms;

public static class Program
{
    public static void Main()
    {
        Console.WriteLine("commands: " + Phone.Commands);
        var phone = Start(Environment.GetEnvironmentVariable("CASTNET_DATA") ?? "phone-data",
            Environment.GetEnvironmentVariable("CASTNET_QR") ?? "qr", Console.Out);
        phone.Run(Console.In);
    }

    public static Phone Start(string dataFolder, string qrFolder, TextWriter output)
    {
        var phone = new Phone(dataFolder, output);
        var scanner = new ScanBarReader();
        phone.Scanned += scanner.Deliver;
        phone.Start(() =>
        {
            var container = new SimpleContainer();
            container.Instance(container);
            IoC.GetInstance = container.GetInstance;
            IoC.GetAllInstances = service => container.GetAllInstances(service, null);
            IoC.BuildUp = container.BuildUp;
            DependencyService.RegisterSingleton<IScanBarReader>(scanner);
            return new App(container, new BitmapApi(qrFolder));
        });
        return phone;
    }
}

/// <summary>The phone's barcode scanner: a reading typed as `scan text` arrives while it is started.</summary>
class ScanBarReader : IScanBarReader
{
    bool _scanning;
    public event EventHandler ScanBarCompleted;
    public string Result { get; private set; }
    public void StartScanBar() => _scanning = true;
    public void StopScanBar() => _scanning = false;

    public void Deliver(string text)
    {
        if (!_scanning)
            return;
        Result = text;
        ScanBarCompleted?.Invoke(this, EventArgs.Empty);
    }
}

/// <summary>Saves each image as a 32-bit BMP named after the device, in a folder.</summary>
class BitmapApi : IOSApi
{
    readonly string _folder;

    public BitmapApi(string folder)
    {
        _folder = folder;
    }

    public void SaveBitmapData(byte[] pixels, int width, int height, string name, string url)
    {
        Directory.CreateDirectory(_folder);
        using var writer = new BinaryWriter(File.Create(Path.Combine(_folder, name + ".bmp")));
        writer.Write((ushort)0x4D42);
        writer.Write(54 + pixels.Length);
        writer.Write(0);
        writer.Write(54);
        writer.Write(40);
        writer.Write(width);
        writer.Write(-height);
        writer.Write((ushort)1);
        writer.Write((ushort)32);
        writer.Write(new byte[24]);
        // The app hands pixels with bytes 0 and 3 swapped from ZXing's order; a BMP wants B, G, R, A.
        for (int i = 0; i < pixels.Length; i += 4)
            writer.Write(new[] { pixels[i + 3], pixels[i + 1], pixels[i + 2], pixels[i] });
    }
}
