using ArtOfTest.WebAii.Design;
using System;
using System.Collections.Generic;
using System.Drawing;
using ArtOfTest.WebAii.Design.UI;
using System.Windows.Forms;
using ArtOfTest.Common.Design;
using ArtOfTest.Common.Design.UI;
using ArtOfTest.WebAii.Core;
using ArtOfTest.Common.TraceServer;
using Telerik.TestStudio.Wpf.Properties;
using ArtOfTest.WebAii.Design.OptionsPages;
using ArtOfTest.Common.Configuration;
using ArtOfTest.WebAii.Wpf;

namespace Telerik.TestStudio.Wpf {
	partial class Toolbar	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.vsToolStrip1 = new ArtOfTest.WebAii.Design.UI.VsToolStrip();
			this.addCodeBehind = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.oneWayCodeGen = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.dataBindButton = new System.Windows.Forms.ToolStripSplitButton();
			this.addNewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.excelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cSVToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.xMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dataBaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.unbindbutton = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.recordBtn = new System.Windows.Forms.ToolStripSplitButton();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
			this.testFilterToolStripHost1 = new ArtOfTest.WebAii.Design.UI.StepsFilterToolStripHost();
			this.vsToolStrip1.SuspendLayout();
			this.SuspendLayout();

			// 
			// vsToolStrip1
			// 
			this.vsToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addCodeBehind,
            this.toolStripSeparator1,
            this.oneWayCodeGen,
            this.toolStripSeparator2,
            this.dataBindButton,
            this.toolStripSeparator3,
            this.recordBtn,
            this.toolStripSeparator4,
            this.toolStripButton1,
            this.testFilterToolStripHost1});
			this.vsToolStrip1.Location = new System.Drawing.Point(0, 0);
			this.vsToolStrip1.Name = "vsToolStrip1";
			this.vsToolStrip1.Size = new System.Drawing.Size(450, 25);
			this.vsToolStrip1.TabIndex = 0;
			this.vsToolStrip1.Text = "vsToolStrip1";
			// 
			// addCodeBehind
			// 
			this.addCodeBehind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.addCodeBehind.Image = global::Telerik.TestStudio.Wpf.Properties.Resources.add_code_behind;
			this.addCodeBehind.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.addCodeBehind.Name = "addCodeBehind";
			this.addCodeBehind.Size = new System.Drawing.Size(23, 22);
			this.addCodeBehind.Text = "toolStripButton1";
			this.addCodeBehind.ToolTipText = "Add code behind file to your test";
			this.addCodeBehind.Click += new System.EventHandler(this.addCodeBehind_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// oneWayCodeGen
			// 
			this.oneWayCodeGen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.oneWayCodeGen.Image = global::Telerik.TestStudio.Wpf.Properties.Resources.OneWayCodeGen;
			this.oneWayCodeGen.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.oneWayCodeGen.Name = "oneWayCodeGen";
			this.oneWayCodeGen.Size = new System.Drawing.Size(23, 22);
			this.oneWayCodeGen.Text = "toolStripButton2";
			this.oneWayCodeGen.ToolTipText = "Convert all steps to code";
			this.oneWayCodeGen.Click += new System.EventHandler(this.oneWayCodeGen_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// dataBindButton
			// 
			this.dataBindButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addNewToolStripMenuItem,
            this.unbindbutton});
			this.dataBindButton.Image = global::Telerik.TestStudio.Wpf.Properties.Resources.datadriven;
			this.dataBindButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.dataBindButton.Name = "dataBindButton";
			this.dataBindButton.Size = new System.Drawing.Size(74, 22);
			this.dataBindButton.Text = "(none)";
			this.dataBindButton.ToolTipText = "External data sources this test is bound to. Click here to bind this test to a pr" +
    "oject level data source. (i.e. Excel, CSV)";
			this.dataBindButton.ButtonClick += new System.EventHandler(this.dataBindButton_ButtonClick);
			// 
			// addNewToolStripMenuItem
			// 
			this.addNewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.excelToolStripMenuItem,
            this.cSVToolStripMenuItem,
            this.xMLToolStripMenuItem,
            this.dataBaseToolStripMenuItem});
			this.addNewToolStripMenuItem.Name = "addNewToolStripMenuItem";
			this.addNewToolStripMenuItem.Size = new System.Drawing.Size(123, 22);
			this.addNewToolStripMenuItem.Text = "Add New";
			// 
			// excelToolStripMenuItem
			// 
			this.excelToolStripMenuItem.Name = "excelToolStripMenuItem";
			this.excelToolStripMenuItem.Size = new System.Drawing.Size(122, 22);
			this.excelToolStripMenuItem.Text = "Excel";
			this.excelToolStripMenuItem.Click += new System.EventHandler(this.excelToolStripMenuItem_Click);
			// 
			// cSVToolStripMenuItem
			// 
			this.cSVToolStripMenuItem.Name = "cSVToolStripMenuItem";
			this.cSVToolStripMenuItem.Size = new System.Drawing.Size(122, 22);
			this.cSVToolStripMenuItem.Text = "CSV";
			this.cSVToolStripMenuItem.Click += new System.EventHandler(this.cSVToolStripMenuItem_Click);
			// 
			// xMLToolStripMenuItem
			// 
			this.xMLToolStripMenuItem.Name = "xMLToolStripMenuItem";
			this.xMLToolStripMenuItem.Size = new System.Drawing.Size(122, 22);
			this.xMLToolStripMenuItem.Text = "XML";
			this.xMLToolStripMenuItem.Click += new System.EventHandler(this.xMLToolStripMenuItem_Click);
			// 
			// dataBaseToolStripMenuItem
			// 
			this.dataBaseToolStripMenuItem.Name = "dataBaseToolStripMenuItem";
			this.dataBaseToolStripMenuItem.Size = new System.Drawing.Size(122, 22);
			this.dataBaseToolStripMenuItem.Text = "DataBase";
			this.dataBaseToolStripMenuItem.Click += new System.EventHandler(this.dataBaseToolStripMenuItem_Click);
			// 
			// unbindbutton
			// 
			this.unbindbutton.Name = "unbindbutton";
			this.unbindbutton.Size = new System.Drawing.Size(123, 22);
			this.unbindbutton.Text = "UnBind";
			this.unbindbutton.Click += new System.EventHandler(this.unbindbutton_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
			// 
			// recordBtn
			// 
			this.recordBtn.Image = global::Telerik.TestStudio.Wpf.Properties.Resources.RecordHS;
			this.recordBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.recordBtn.Name = "recordBtn";
			this.recordBtn.Size = new System.Drawing.Size(76, 22);
			this.recordBtn.Text = "Record";
			this.recordBtn.ButtonClick += new System.EventHandler(this.recordBtn_ButtonClick);
			this.recordBtn.DropDownOpening += new System.EventHandler(this.recordBtn_DropDownOpening);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripButton1
			// 
			this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton1.Image = global::Telerik.TestStudio.Wpf.Properties.Resources.WpfLogo;
			this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton1.Name = "toolStripButton1";
			this.toolStripButton1.Size = new System.Drawing.Size(23, 22);
			this.toolStripButton1.Text = "Configure WPF Application";
			this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
			// 
			// testFilterToolStripHost1
			// 
			this.testFilterToolStripHost1.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.testFilterToolStripHost1.Name = "testFilterToolStripHost1";
			this.testFilterToolStripHost1.Size = new System.Drawing.Size(391, 20);
			this.testFilterToolStripHost1.Text = "testFilterToolStripHost1";
			// 
			// Toolbar
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(450, 256);
			this.Controls.Add(this.vsToolStrip1);
			this.Name = "Toolbar";
			this.Text = "Toolbar";
			this.vsToolStrip1.ResumeLayout(false);
			this.vsToolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
        }
        #endregion
    }
}
