/*
 * A labelled drop-down input for choosing one member of an enum type given at construction. The
 * combo box lists the enum's names and raises the change notification when its selection changes.
 * The selected name converts to the enum value with Enum.Parse and back with ToString.
 * RefreshControls syncs the combo box and label with the base control's read-only state, colors
 * and edit mode.
 */
using System;
using System.Drawing;

namespace FenveNix.Controls.InputControls
{
    [System.ComponentModel.Description("InputEnum control")]
    public class InputEnum : ConfigInputControlBase
    {
        private System.ComponentModel.IContainer components = null;
        public ExtendedComboBox EnumValueSelector;
        private System.Windows.Forms.Panel ContainerPanel;
        private System.Windows.Forms.Panel LabelPanel;
        /// <summary>
        /// Label top captured after layout, used as the reference point for the read-only offset.
        /// </summary>
        private int _InputLabelTopWithBorder;
        private System.Windows.Forms.TextBox InputLabel;
        private int _originalLabelPanelWidth;
        private Type _enumType;

        public InputEnum( System.Type enumType ) : base()
        {
            InitializeComponent();
            EnumValueSelector.SelectedValueChanged += new EventHandler(RaiseChanged);
            _enumType = enumType;
            // Captured after InitializeComponent, so it holds the designer position of 2.
            _InputLabelTopWithBorder = this.InputLabel.Top;
            _originalLabelPanelWidth = this.LabelPanel.Width;
            // Names, not values, are bound, so SelectedItem is a string holding a member name.
            EnumValueSelector.DataSource = Enum.GetNames(enumType);

        }

        /// <summary>
        /// Gets or sets if the inputcontrol is readonly or not
        /// </summary>
        public override bool ReadOnly
        {
            get { return EnumValueSelector.ReadOnly; }
            set
            {
                this.EnumValueSelector.ReadOnly = value;
                if (value == true)
                {
                    // Read-only moves the label up 3 pixels, which with the designer layout is
                    // from 2 to -1.
                    this.InputLabel.Top = this._InputLabelTopWithBorder - 3;
                }
                else
                {
                    this.InputLabel.Top = this._InputLabelTopWithBorder;
                }
            }
        }

        /// <summary>
        /// Property used to giver InputLabel and LabelPanel the same width together with this control
        /// </summary>
        public new int Width
        {
            get { return base.Width; }
            set
            {
                base.Width = value;
                // The label width follows the label panel's width, not the new width of the
                // control.
                this.InputLabel.Width = this.LabelPanel.Width;
            }
        }

        /// <summary>
        /// Gets or sets the caption of the control
        /// </summary>
        public override string Caption
        {
            get { return this.InputLabel.Text; }
            set
            {
                // Appends a colon once: Name becomes Name:, while Name: stays unchanged, and null
                // is passed through as it is.
                if (value != null && !value.EndsWith(":")) value += ":";
                this.InputLabel.Text = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the SelectedItem of the ComboBox
        /// </summary>
        public override string InputValue
        {
            get { return this.EnumValueSelector.SelectedItem.ToString(); }
            set {
                this.EnumValueSelector.SelectedItem = value;
                // Only values set before the control is placed in a parent become the
                // OriginalValue baseline.
                if (this.Parent == null)
                    base.OriginalValue = value;
                this.Refresh(); 
            }
        }

        #region Conversion


        protected override object ConvertFrom()
        {
            // Enum.Parse is case-sensitive here and throws for a name that is not in the enum.
            return Enum.Parse(_enumType, InputValue);
        }

        protected override string ConvertTo(object value)
        {
            return value.ToString();
        }


        #endregion


        protected override void RefreshControls()
        {
            // Read-only follows the base's IsInheritedValueReadOnly state, replacing any ReadOnly
            // value set earlier without moving the label.
            this.EnumValueSelector.ReadOnly = this.IsInheritedValueReadOnly;
            this.EnumValueSelector.ForeColor = this.InputForeColor;
            this.InputLabel.ForeColor = this.LabelForeColor;
            // In enterprise edit mode the label panel is shifted right by ControlsOffsetLeft;
            // otherwise it sits at the left edge.
            this.LabelPanel.Left = EnterpriseEditMode ? this.ControlsOffsetLeft : 0;

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.ContainerPanel = new System.Windows.Forms.Panel();
            this.EnumValueSelector = new FenveNix.Controls.ExtendedComboBox();
            this.LabelPanel = new System.Windows.Forms.Panel();
            this.InputLabel = new System.Windows.Forms.TextBox();
            this.ContainerPanel.SuspendLayout();
            this.LabelPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContainerPanel
            // 
            this.ContainerPanel.Controls.Add(this.EnumValueSelector);
            this.ContainerPanel.Controls.Add(this.LabelPanel);
            this.ContainerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ContainerPanel.Location = new System.Drawing.Point(0, 0);
            this.ContainerPanel.Name = "ContainerPanel";
            this.ContainerPanel.Size = new System.Drawing.Size(448, 20);
            this.ContainerPanel.TabIndex = 1;
            // 
            // EnumValueSelector
            // 
            this.EnumValueSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.EnumValueSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.EnumValueSelector.Location = new System.Drawing.Point(200, 0);
            this.EnumValueSelector.Name = "EnumValueSelector";
            this.EnumValueSelector.TabIndex = 3;
            // 
            // LabelPanel
            // 
            this.LabelPanel.Controls.Add(this.InputLabel);
            this.LabelPanel.Location = new System.Drawing.Point(0, 0);
            this.LabelPanel.Name = "LabelPanel";
            this.LabelPanel.Size = new System.Drawing.Size(180, 20);
            this.LabelPanel.TabIndex = 4;
            // 
            // InputLabel
            // 
            this.InputLabel.BackColor = System.Drawing.SystemColors.Control;
            this.InputLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.InputLabel.Location = new System.Drawing.Point(14, 2);
            this.InputLabel.Name = "InputLabel";
            this.InputLabel.ReadOnly = true;
            this.InputLabel.Size = new System.Drawing.Size(166, 13);
            this.InputLabel.TabIndex = 0;
            this.InputLabel.TabStop = false;
            this.InputLabel.Text = "DesignTestDataXjgy";
            // 
            // InputEnum
            // 
            this.Controls.Add(this.ContainerPanel);
            this.Name = "InputEnum";
            this.Size = new System.Drawing.Size(448, 20);
            this.Controls.SetChildIndex(this.ContainerPanel, 0);
            this.ContainerPanel.ResumeLayout(false);
            this.LabelPanel.ResumeLayout(false);
            this.LabelPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
