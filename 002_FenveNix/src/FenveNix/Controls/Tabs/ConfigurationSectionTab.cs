/*
 * Fills a tab with one input control for each public instance property of the site's settings
 * object whose ManagerTab attribute names this tab. That attribute is matched by its type name,
 * and its Tab value is read by reflection, so any attribute type named ManagerTabAttribute with a
 * Tab property qualifies. Each matching property's current value is also read by reflection. A
 * getter that throws leaves the value null and puts the inner error message in the control's
 * tooltip text. Validator and type-converter attributes on the property configure the control.
 * Persisted edits are converted and written back through the property's setter.
 */
using System;
using System.Configuration;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using FenveNix.Components;
using FenveNix.Controls.InputControls;

namespace FenveNix.Controls.Tabs
{
	public class ConfigurationSectionTab : TabControlBase
	{
		/// <summary>
		/// The value that ManagerTabAttribute.Tab must equal; string.Equals compares ordinally and
		/// case-sensitively.
		/// </summary>
		private string _tabName;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;


		public ConfigurationSectionTab(string tabName)
		{
			_tabName = tabName;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Accepts every member, whatever the filter criteria.
		/// </summary>
		public bool MemberFilterDelegate(MemberInfo m, object filterCriteria)
		{
			object[] customAttributes = m.GetCustomAttributes(true);
			return true;
		}

		#region LoadControlValues()

		protected override void LoadInputControlValues(SiteBase siteBase)
		{
			object value = null;
			string settingName = string.Empty;

			ClearControlValues();

			MemberInfo[] members = 
				siteBase.Config.Settings.GetType().FindMembers(MemberTypes.Property, BindingFlags.Public | BindingFlags.Instance, null, null);

			foreach(MemberInfo memberInfo in members)
			{
				// Passing false means only attributes declared on the property itself are
				// considered, not inherited ones.
				object[] customAttributes = memberInfo.GetCustomAttributes(false);
				ConfigInputControlBase inputControl = null;
				ConfigurationValidatorAttribute validatorAttribute = null;
				System.ComponentModel.TypeConverterAttribute typeConverterAttribute = null;
				
				// All of a property's attributes are scanned before the control is configured, so
				// the validator and converter are found in any order relative to the tab
				// attribute. If one occurs more than once, the last one wins.
				foreach(object customAttribute in customAttributes)
				{
					if(customAttribute as ConfigurationValidatorAttribute != null)
						validatorAttribute = (ConfigurationValidatorAttribute)customAttribute;

					if(customAttribute as System.ComponentModel.TypeConverterAttribute != null)
						typeConverterAttribute = (System.ComponentModel.TypeConverterAttribute)customAttribute;

					Type attributeType = customAttribute.GetType();
					if(attributeType.Name == "ManagerTabAttribute")
						{
						string memberTab = attributeType.InvokeMember("Tab", 
							BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, 
							null, 
							customAttribute, 
							null).ToString();

						if(memberTab.Equals(_tabName))
						{
							PropertyInfo propertyInfo = memberInfo as PropertyInfo;

							// settingName and value live outside the loop but are used only when
							// inputControl is set, and that happens in the same pass that assigns
							// them.
							settingName = propertyInfo.Name; 
							string loadSaveError = string.Empty;

							try
							{
								// Because the getter is invoked through reflection, a throwing
								// getter surfaces as TargetInvocationException, and the real
								// message is taken from its inner exception.
								value = siteBase.Config.Settings.GetType().InvokeMember( 
									propertyInfo.Name,
									BindingFlags.GetProperty,
									null,
									siteBase.Config.Settings,
									null);
							}
							catch(TargetInvocationException ex)
							{
								value = null;
								loadSaveError = ex.InnerException.Message;
							}
						
							// The kind of control created follows the property's type.
							inputControl = CreateConfigInputControl(propertyInfo.PropertyType);

							if(loadSaveError != string.Empty)
								inputControl.LoadSaveErrorTooltipText = loadSaveError;
						}				
					}
				}

				if(inputControl != null)
				{
					if(validatorAttribute != null)
						inputControl.SetupValidator(validatorAttribute);
				
					if(typeConverterAttribute != null)
						inputControl.SetupTypeConverter(Type.GetType(typeConverterAttribute.ConverterTypeName));

			
					InitializeControl(siteBase, settingName, value, inputControl);
				
					// Each control goes at the current layout position, which then advances, so
					// controls stack in the order reflection returned the properties.
					inputControl.Location = new Point(CurrentControlXPos, CurrentControlYPos);
					inputControl.EnterpriseEditMode = false;

					this.Controls.Add(inputControl);
					MoveToNextControlPosition(inputControl);
				}
			}
		}

		#endregion

		#region OnPersistingChanges()

		/// <summary>
		/// Key is used as the property name for the setter, so it must match the settingName given
		/// to InitializeControl. ConvertFromString must yield a value the setter accepts.
		/// </summary>
		protected override void InputControl_OnPersistingChanges(object sender, EventArgs e)
		{
			ConfigInputControlBase senderControl = sender as ConfigInputControlBase;

			object[] arguments = new object[]{senderControl.ConvertFromString()};

			senderControl.SiteBase.Config.Settings.GetType().InvokeMember(
				senderControl.Key,
				BindingFlags.SetProperty,
				null,
				senderControl.SiteBase.Config.Settings,
				arguments);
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
