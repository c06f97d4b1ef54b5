namespace FenveNix.Controls
{
	/// <summary>
	/// A page of a wizard, as the wizard form runs it.
	/// </summary>
	public interface IStep
	{
		/// <summary>
		/// The page's title, shown above it.
		/// </summary>
		string Title { get; }

		/// <summary>
		/// A line telling what the page is for, shown under the title.
		/// </summary>
		string Description { get; }

		/// <summary>
		/// Called before the page is shown; false skips the page.
		/// </summary>
		bool OnEnterStep();

		/// <summary>
		/// Called once the page is shown.
		/// </summary>
		void OnPostEnterStep();

		/// <summary>
		/// Called when Next is pressed; false keeps the wizard on the page.
		/// </summary>
		bool OnNextStep();
	}
}
