using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using FenveNix.Components;

namespace FenveNix.Controls.InputControls
{
	/// <summary>
	/// An input for one setting of a site: its caption, its value as text, and the conversion of
	/// that text to and from the setting's type. An edit that converts and validates is handed on
	/// through PersistingChanges; one that does not is shown as an error and handed on not at all.
	/// </summary>
	public class ConfigInputControlBase : UserControl
	{
		private string _key;
		private SiteBase _siteBase;
		private string _originalValue;
		private bool _enterpriseEditMode;
		private bool _isInheritedValueReadOnly;
		private Color _inputForeColor = SystemColors.WindowText;
		private Color _labelForeColor = SystemColors.ControlText;
		private int _controlsOffsetLeft = 16;
		private ConfigurationValidatorBase _validator;
		private TypeConverter _typeConverter;
		private bool _loading;
		private ToolTip _errorTip = new ToolTip();

		/// <summary>
		/// Raised when an edited value converts and validates, for the owner to store it.
		/// </summary>
		public event EventHandler PersistingChanges;

		public ConfigInputControlBase()
		{
		}

		/// <summary>
		/// The name of the setting.
		/// </summary>
		public string Key
		{
			get { return _key; }
			set { _key = value; }
		}

		/// <summary>
		/// The site whose setting this is.
		/// </summary>
		public SiteBase SiteBase
		{
			get { return _siteBase; }
			set { _siteBase = value; }
		}

		public virtual string Caption
		{
			get { return Text; }
			set { Text = value; }
		}

		/// <summary>
		/// The value as the control shows it.
		/// </summary>
		public virtual string InputValue
		{
			get { return string.Empty; }
			set { }
		}

		/// <summary>
		/// The value the control was loaded with.
		/// </summary>
		public string OriginalValue
		{
			get { return _originalValue; }
			set { _originalValue = value; }
		}

		public virtual bool ReadOnly
		{
			get { return false; }
			set { }
		}

		public bool EnterpriseEditMode
		{
			get { return _enterpriseEditMode; }
			set { _enterpriseEditMode = value; RefreshControls(); }
		}

		public bool IsInheritedValueReadOnly
		{
			get { return _isInheritedValueReadOnly; }
			set { _isInheritedValueReadOnly = value; RefreshControls(); }
		}

		public Color InputForeColor
		{
			get { return _inputForeColor; }
			set { _inputForeColor = value; RefreshControls(); }
		}

		public Color LabelForeColor
		{
			get { return _labelForeColor; }
			set { _labelForeColor = value; RefreshControls(); }
		}

		/// <summary>
		/// How far the controls move right in enterprise edit mode.
		/// </summary>
		public int ControlsOffsetLeft
		{
			get { return _controlsOffsetLeft; }
			set { _controlsOffsetLeft = value; }
		}

		/// <summary>
		/// The error of the last load or save of the value, shown on the control; empty when
		/// there is none.
		/// </summary>
		public string LoadSaveErrorTooltipText
		{
			get { return _errorTip.GetToolTip(this); }
			set
			{
				_errorTip.SetToolTip(this, value);
				BackColor = string.IsNullOrEmpty(value) ? SystemColors.Control : Color.MistyRose;
			}
		}

		public void SetupValidator(ConfigurationValidatorAttribute validatorAttribute)
		{
			_validator = validatorAttribute.ValidatorInstance;
		}

		public void SetupTypeConverter(Type converterType)
		{
			if (converterType != null)
				_typeConverter = (TypeConverter)Activator.CreateInstance(converterType);
		}

		/// <summary>
		/// The value of the text, converted and validated; throws when it is not a valid value.
		/// </summary>
		public object ConvertFromString()
		{
			object value = ConvertFrom();
			if (_validator != null && value != null && _validator.CanValidate(value.GetType()))
				_validator.Validate(value);
			return value;
		}

		/// <summary>
		/// Shows a loaded value; it becomes the original value and is not handed on.
		/// </summary>
		internal void LoadValue(object value)
		{
			_loading = true;
			try
			{
				InputValue = value == null ? string.Empty : ConvertTo(value);
				OriginalValue = InputValue;
			}
			finally
			{
				_loading = false;
			}
		}

		protected virtual object ConvertFrom()
		{
			return _typeConverter == null ? InputValue : _typeConverter.ConvertFromString(InputValue);
		}

		protected virtual string ConvertTo(object value)
		{
			return _typeConverter == null ? value.ToString() : _typeConverter.ConvertToString(value);
		}

		protected virtual void RefreshControls()
		{
		}

		/// <summary>
		/// Called when the value is edited: a value that converts and validates is handed on,
		/// another is shown as an error.
		/// </summary>
		protected void RaiseChanged(object sender, EventArgs e)
		{
			if (_loading)
				return;
			try
			{
				ConvertFromString();
			}
			catch (Exception ex)
			{
				LoadSaveErrorTooltipText = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
				return;
			}
			LoadSaveErrorTooltipText = string.Empty;
			if (PersistingChanges != null)
				PersistingChanges(this, EventArgs.Empty);
		}
	}
}
