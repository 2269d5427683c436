/*
 * Code-behind for a page that only loads its XAML layout.
 */
using Xamarin.Forms;

namespace CastNet2App.Views
{
	public partial class ChangePasswordView : ContentPage
	{
		public ChangePasswordView ()
		{
			InitializeComponent ();
		}
	}
}
