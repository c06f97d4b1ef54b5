using System;
using System.Collections;
using System.Drawing;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using FenveNix.Components;
using FenveNix.Controls.InputControls;

namespace FenveNix.Controls.Tabs
{
	/// <summary>
	/// A tab of a site's settings: one input control for each appSetting whose key the tab
	/// includes, one under the other. An edited value is stored in the site's configuration; the
	/// main window's save command writes it.
	/// </summary>
	public class TabControlBase : UserControl
	{
		/// <summary>
		/// The keys the tab shows: exact names, and regular expressions that a whole key must match.
		/// </summary>
		protected ArrayList IncludedConfigKeys = new ArrayList();

		protected int CurrentControlXPos;
		protected int CurrentControlYPos;

		private const int ControlSpacing = 6;
		private bool _isSetUp;

		public TabControlBase()
		{
			this.AutoScroll = true;
			ResetControlPosition();
		}

		/// <summary>
		/// Shows the settings of a site.
		/// </summary>
		public void LoadSite(SiteBase siteBase)
		{
			if (!_isSetUp)
			{
				Setup();
				_isSetUp = true;
			}
			LoadInputControlValues(siteBase);
		}

		/// <summary>
		/// Prepares the tab before it first shows a site.
		/// </summary>
		protected virtual void Setup()
		{
			IncludedConfigKeys.Clear();
			DefineConfigKeys();
		}

		/// <summary>
		/// Fills IncludedConfigKeys.
		/// </summary>
		protected virtual void DefineConfigKeys()
		{
		}

		protected bool IsIncluded(string key)
		{
			foreach (string included in IncludedConfigKeys)
				if (key == included || Regex.IsMatch(key, "^(?:" + included + ")$"))
					return true;
			return false;
		}

		protected virtual void LoadInputControlValues(SiteBase siteBase)
		{
			ClearControlValues();
			foreach (string key in siteBase.Config.AllKeys(0))
			{
				if (!IsIncluded(key))
					continue;
				ConfigInputControlBase inputControl = CreateConfigInputControl(typeof(string));
				InitializeControl(siteBase, key, siteBase.Config[key], inputControl);
				inputControl.Location = new Point(CurrentControlXPos, CurrentControlYPos);
				inputControl.EnterpriseEditMode = false;
				this.Controls.Add(inputControl);
				MoveToNextControlPosition(inputControl);
			}
		}

		/// <summary>
		/// Stores an edited value as the appSetting of the control's key.
		/// </summary>
		protected virtual void InputControl_OnPersistingChanges(object sender, EventArgs e)
		{
			ConfigInputControlBase senderControl = (ConfigInputControlBase)sender;
			senderControl.SiteBase.Config[senderControl.Key] = senderControl.InputValue;
		}

		/// <summary>
		/// Removes the input controls and starts the layout again at the top.
		/// </summary>
		protected void ClearControlValues()
		{
			for (int i = Controls.Count - 1; i >= 0; i--)
				if (Controls[i] is ConfigInputControlBase)
				{
					Control control = Controls[i];
					Controls.RemoveAt(i);
					control.Dispose();
				}
			ResetControlPosition();
		}

		/// <summary>
		/// The input control for a value of a type: the one of its Input class, InputString for the
		/// types without one.
		/// </summary>
		protected ConfigInputControlBase CreateConfigInputControl(Type type)
		{
			if (type.IsEnum)
				return new InputEnum(type);
			if (type == typeof(Color))
				return new InputColor();
			if (type == typeof(Uri))
				return new InputUri();
			if (type == typeof(TimeSpan))
				return new InputTimeSpan();
			if (type == typeof(Encoding))
				return new InputEncoding();
			if (type == typeof(MailAddress))
				return new InputMailAddress();
			if (type == typeof(string[]))
				return new InputStringArray();
			return new InputString();
		}

		/// <summary>
		/// Loads a setting into its control, which then hands its edits to
		/// InputControl_OnPersistingChanges.
		/// </summary>
		protected void InitializeControl(SiteBase siteBase, string key, object value, ConfigInputControlBase inputControl)
		{
			inputControl.Key = key;
			inputControl.Name = key;
			inputControl.Caption = key;
			inputControl.SiteBase = siteBase;
			inputControl.Width = Math.Max(ClientSize.Width - 2 * CurrentControlXPos, inputControl.Width);
			inputControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			inputControl.LoadValue(value);
			inputControl.PersistingChanges += new EventHandler(InputControl_OnPersistingChanges);
		}

		protected void MoveToNextControlPosition(ConfigInputControlBase inputControl)
		{
			CurrentControlYPos += inputControl.Height + ControlSpacing;
		}

		private void ResetControlPosition()
		{
			CurrentControlXPos = 10;
			CurrentControlYPos = 10;
		}
	}
}
