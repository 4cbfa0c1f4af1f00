using ShredderUIWpf.HomeModule.ViewModels;

namespace ShredderUIWpf.NavigationPanelModule.Views
{
	/// <summary>
	/// The chapter list beside the main view; its chapters open the same views as the home page's.
	/// </summary>
	public partial class NavigationPanelView
	{
		public NavigationPanelView(HomeViewModel homeViewModel)
		{
			InitializeComponent();
			DataContext = homeViewModel;
		}
	}
}
