/*
 * Button drawn as a circle, with a corner radius of half its equal width and height. A size code
 * of 0, 1 or 2, or any other value, picks one of four fixed sets of dimensions, each with a larger
 * variant for Windows Phone. CreateButton applies the variant that matches the running platform.
 * The Checked bindable property only stores a flag for callers, and nothing here reacts to it.
 */
using Xamarin.Forms;

namespace CastNet2App.Controls
{
    public class RoundButton : Button
    {
       public static readonly BindableProperty CheckedProperty =
           BindableProperty.Create ("Checked", typeof(bool), typeof(RoundButton), false);

        public bool Checked
        {
            get { return (bool)GetValue (CheckedProperty); }
            set { SetValue (CheckedProperty, value); }
        }

        /// <summary>
        /// The size code is 1 on iOS and Windows Phone and 3 on Android, and 3 falls into the
        /// default case.
        /// </summary>
        public RoundButton() :this(Device.OnPlatform(1, 3, 1)) 
        {
            
        }

        public RoundButton(int size)
        {
            // Each case doubles the one before it. Size 1, for example, gives 22 by 22 with radius
            // 11, or 36 by 36 with radius 18 on Windows Phone.
            switch(size)
            {
                case 0:
                    BUTTON_HEIGHT = 11;
                    BUTTON_HEIGHT_WP = 18;
                    BUTTON_HALF_HEIGHT = 6;
                    BUTTON_HALF_HEIGHT_WP = 9;
                    BUTTON_WIDTH = 11;
                    BUTTON_WIDTH_WP = 18;
                    break;
                case 1:
                    BUTTON_HEIGHT = 22;
                    BUTTON_HEIGHT_WP = 36;
                    BUTTON_HALF_HEIGHT = 11;
                    BUTTON_HALF_HEIGHT_WP = 18;
                    BUTTON_WIDTH = 22;
                    BUTTON_WIDTH_WP = 36;
                    break;
                case 2:
                    BUTTON_HEIGHT = 44;
                    BUTTON_HEIGHT_WP = 72;
                    BUTTON_HALF_HEIGHT = 22;
                    BUTTON_HALF_HEIGHT_WP = 36;
                    BUTTON_WIDTH = 44;
                    BUTTON_WIDTH_WP = 72;
                    break;
                default:
                    BUTTON_HEIGHT = 88;
                    BUTTON_HEIGHT_WP = 144;
                    BUTTON_HALF_HEIGHT = 44;
                    BUTTON_HALF_HEIGHT_WP = 72;
                    BUTTON_WIDTH = 88;
                    BUTTON_WIDTH_WP = 144;
                    break;
            }
            this.CreateButton();
        }
        /// <summary>
        /// These initializers run before the constructor body, so the switch always overwrites
        /// them. Their values equal the default case.
        /// </summary>
        public int BUTTON_HEIGHT = 88;
        public int BUTTON_HEIGHT_WP = 144;
        public int BUTTON_HALF_HEIGHT = 44;
        public int BUTTON_HALF_HEIGHT_WP = 72;
        public int BUTTON_WIDTH = 88;
        public int BUTTON_WIDTH_WP = 144;
        public void CreateButton()
        {
            this.BorderRadius = Device.OnPlatform(BUTTON_HALF_HEIGHT, BUTTON_HALF_HEIGHT, BUTTON_HALF_HEIGHT_WP);
            this.HeightRequest = Device.OnPlatform(BUTTON_HEIGHT, BUTTON_HEIGHT, BUTTON_HEIGHT_WP);
            this.MinimumHeightRequest = Device.OnPlatform(BUTTON_HEIGHT, BUTTON_HEIGHT, BUTTON_HEIGHT_WP);
            this.WidthRequest = Device.OnPlatform(BUTTON_WIDTH, BUTTON_WIDTH, BUTTON_WIDTH_WP);
            this.MinimumWidthRequest = Device.OnPlatform(BUTTON_WIDTH, BUTTON_WIDTH, BUTTON_WIDTH_WP);
        }
    }
}
