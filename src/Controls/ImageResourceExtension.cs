/*
 * XAML markup extension that turns a short name into an ImageSource for an embedded resource under
 * CastNet2App.Resources, and returns null when Source is unset.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;

namespace CastNet2App.Controls
{
    [ContentProperty("Source")]
    public class ImageResourceExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Source == null)
                return null;

            return FromLoacalResource(Source);
        }

        public static ImageSource FromLoacalResource(string name)
        {
            return ImageSource.FromResource("CastNet2App.Resources." + name);
        }
    }

}
