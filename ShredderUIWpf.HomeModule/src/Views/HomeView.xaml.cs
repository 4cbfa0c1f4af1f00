/*
 * Home page view; Init sets the given HomeViewModel as its data context.
 */
using ShredderUIWpf.HomeModule.ViewModels;

namespace ShredderUIWpf.HomeModule.Views
{
	public partial class HomeView
	{
		public HomeView()
		{
			InitializeComponent();
		}

		public void Init(HomeViewModel homeViewModel)
		{
			DataContext = homeViewModel;
		}
	}
}
