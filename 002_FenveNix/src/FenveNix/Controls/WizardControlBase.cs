using System.Windows.Forms;
using FenveNix.Forms;

namespace FenveNix.Controls
{
	/// <summary>
	/// A wizard page: it reads and fills the wizard's setup, and tells the wizard which buttons
	/// it allows.
	/// </summary>
	public class WizardControlBase : UserControl
	{
		private InstallWizardFormBase _wizardForm;
		private bool _isNextButtonEnabled = true;
		private bool _isPreviousButtonEnabled = true;
		private bool _isExitButtonEnabled = true;
		private string _nextButtonText = "Next >";

		public WizardControlBase() : this(null)
		{
		}

		public WizardControlBase(InstallWizardFormBase wizardForm)
		{
			_wizardForm = wizardForm;
		}

		/// <summary>
		/// The wizard the page belongs to.
		/// </summary>
		public InstallWizardFormBase WizardForm
		{
			get { return _wizardForm; }
		}

		/// <summary>
		/// The setup the wizard runs.
		/// </summary>
		public SetupConfiguration CurrentSetupConfig
		{
			get { return _wizardForm == null ? null : _wizardForm.SetupConfiguration; }
		}

		public bool IsNextButtonEnabled
		{
			get { return _isNextButtonEnabled; }
			set { _isNextButtonEnabled = value; }
		}

		public bool IsPreviousButtonEnabled
		{
			get { return _isPreviousButtonEnabled; }
			set { _isPreviousButtonEnabled = value; }
		}

		public bool IsExitButtonEnabled
		{
			get { return _isExitButtonEnabled; }
			set { _isExitButtonEnabled = value; }
		}

		public string NextButtonText
		{
			get { return _nextButtonText; }
			set { _nextButtonText = value; }
		}

		/// <summary>
		/// Called when the page is shown or its wizard gets the focus.
		/// </summary>
		public virtual void Activated()
		{
		}
	}
}
