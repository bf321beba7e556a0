namespace Brarovo.UI.Common.Controls
{
	/// <summary>A progress window that a worker thread drives.</summary>
	public interface IProgressForm
	{
		/// <summary>Percent done, 0 to 100.</summary>
		void SetProgress(int progress);

		/// <summary>Closes the window; before it is shown, it closes as soon as it shows.</summary>
		void CloseProgress();
	}
}
