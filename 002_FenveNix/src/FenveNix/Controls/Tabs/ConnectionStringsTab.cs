/*
 * Shows one text input per connection string declared in the site's configuration and writes edits
 * back into that collection. Each control is keyed by the connection string's name. When a control
 * persists, its raw input text replaces the ConnectionString of the entry with that name.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using FenveNix.Components;
using FenveNix.Controls.InputControls;

namespace FenveNix.Controls.Tabs
{
	public class ConnectionStringsTab : TabControlBase
	{
		private System.ComponentModel.IContainer components = null;
		
		public ConnectionStringsTab()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region LoadControlValues()

		protected override void LoadInputControlValues(SiteBase siteBase)
		{
			ClearControlValues();

			ConnectionStringSettingsCollection connectionStringSettingsCollection =
				siteBase.Config.ConnectionStringCollection;
			
			foreach(ConnectionStringSettings connectionStringSettings in connectionStringSettingsCollection)
			{
				// IsPresent is false for entries not declared in this configuration file itself,
				// such as ones inherited from a parent file, so only the site's own entries get a
				// control.
				if(!connectionStringSettings.ElementInformation.IsPresent)
					continue;

				// Every connection string is edited as plain text, so no validator or type
				// converter is set up.
				ConfigInputControlBase inputControl = CreateConfigInputControl(typeof (System.String));

				if(inputControl != null)
				{
					InitializeControl(siteBase, 
						connectionStringSettings.Name, 
						connectionStringSettings.ConnectionString, 
						inputControl);

					inputControl.Location = new Point(CurrentControlXPos, CurrentControlYPos);
					inputControl.EnterpriseEditMode = false;

					this.Controls.Add(inputControl);
					MoveToNextControlPosition(inputControl);
				}
			}
		}

		#endregion

		#region OnPersistingChanges()

		protected override void InputControl_OnPersistingChanges(object sender, EventArgs e)
		{
			ConfigInputControlBase senderControl = sender as ConfigInputControlBase;
			// Indexing by Key finds the entry by name; the typed text is stored as-is, with no
			// conversion.
			senderControl.SiteBase.Config.ConnectionStringCollection[senderControl.Key].ConnectionString = senderControl.InputValue;
		}

		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion
	}
}
